using UnityEngine;

[ExecuteInEditMode]
public class WorldCurver : MonoBehaviour 
{
	[Range(-0.1f, 0.1f)]
	public float curveStrength = 0.01f;

	private int m_CurveStrengthID;

	private void OnEnable()
	{
		// Sent on enable and each frame, in edit mode too, so curveStrength changes apply at once.
		m_CurveStrengthID = Shader.PropertyToID("_CurveStrength");
		Shader.SetGlobalFloat(m_CurveStrengthID, curveStrength);
	}

	private void Update()
	{
		Shader.SetGlobalFloat(m_CurveStrengthID, curveStrength);
	}
}
