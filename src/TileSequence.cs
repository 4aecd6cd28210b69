/*
 * Coroutine that shows a parent object and plays each tile's in animation one by one with rising
 * pitch. It then flips every SwitchSprite ten times and plays the out animations in reverse with
 * falling pitch before hiding the parent.
 */
using System.Collections;
using UnityEngine;

public class TileSequence : MonoBehaviour
{
    public AudioSource source;
    public AudioClip pop;
    public GameObject parentObj;
    public Animation[] tileAnims;
    private string tileIn = "UI_In";
    private string tileOut = "UI_Out";
	public SwitchSprite[] spriteSwitch;
	private WaitForSeconds tileWait = new WaitForSeconds(0.115f);
	private WaitForSeconds sequenceWait = new WaitForSeconds(1.75f);
	private WaitForSeconds colourSwitchWait = new WaitForSeconds(0.2f);


	public IEnumerator TileAnim()
	{
        parentObj.SetActive(true);
		
		int i = -1;
		int cycleCount = 0;
        source.pitch = 1;
		
		// This runs Length + 1 times: the break makes the inner for play only tile i, and the last
		// pass finds no tile and just waits.
		while (i < tileAnims.Length)
		{
			i++;
			for (int j = i; j < tileAnims.Length; j++)
			{
                // With 10 tiles the pitch climbs to 1.3 here, and the out phase brings it back to
                // 1.0.
                source.pitch += 0.03f;
                source.PlayOneShot(pop);
				tileAnims[j].Play(tileIn);
				break;
			}
			yield return tileWait;
		}
		
		while (cycleCount < 10)
		{
			for (int k = 0; k < spriteSwitch.Length; k++)
			{
				spriteSwitch[k].Switch();
			}
			
			cycleCount++;
			
			yield return colourSwitchWait;
		}
		
		i = tileAnims.Length;
		
		// Mirrors the in phase: i runs from Length - 1 down to -1, and the final pass only waits.
		while (i > -1)
		{
			i--;
			for (int j = i; j > -1; j--)
			{
                source.pitch -= 0.03f;
                source.PlayOneShot(pop);
				tileAnims[j].Play(tileOut);
				break;
			}
			yield return tileWait;
		}
		
		yield return sequenceWait;
		
        parentObj.SetActive(false);
	}
}
