/*
 * Scrolls the shared material's main texture vertically over time while keeping its saved
 * horizontal offset, and puts the saved offset back when disabled.
 */
using UnityEngine;

public class BackgroundScroll : MonoBehaviour
{
	public float ScrollSpeed;
    
    /* Private fields */
    private float y;
    private Vector2 savedOffset;
    private Vector2 offset;
    private string mainTexture = "_MainTex";
    private Renderer ObjectRenderer;

    private void Awake()
    {
        ObjectRenderer = GetComponent<Renderer>();
        savedOffset = ObjectRenderer.sharedMaterial.GetTextureOffset(mainTexture);
    }
    
    private void Update()
    {
        
        // The offset uses y from the previous frame, because y is only updated on the next line.
        offset = new Vector2(savedOffset.x, -y);
		// Repeat wraps into [0, 1); e.g. time 2.5 at speed 0.5 gives 0.25.
		y = Mathf.Repeat(Time.time * ScrollSpeed, 1);
        ObjectRenderer.sharedMaterial.SetTextureOffset(mainTexture, offset);
	}

    private void OnDisable()
    {
        ObjectRenderer.sharedMaterial.SetTextureOffset(mainTexture, savedOffset);
    }
}
