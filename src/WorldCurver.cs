using UnityEngine;

[ExecuteInEditMode]
public class WorldCurver : MonoBehaviour 
{
	[Range(-0.1f, 0.1f)]
	public float curveStrength = 0.01f;

	private int m_CurveStrengthID;

	private void OnEnable()
	{
		// Sent only on enable, in edit mode too; later curveStrength changes apply on the next
		// enable.
		m_CurveStrengthID = Shader.PropertyToID("_CurveStrength");
		Shader.SetGlobalFloat(m_CurveStrengthID, curveStrength);
	}
}
