/*
 * Runs a screen transition over rows of LerpToScaleUI images. It shows the canvas group, scales
 * the rows up to 0.62 one row at a time, pauses, scales them down to 0 in the same order, pauses
 * again and hides the group. Calls alternate between top to bottom and bottom to top.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Serializable so each row's image array can be edited in the inspector.
/// </summary>
[System.Serializable]
public class Rows
{
    public LerpToScaleUI[] rowImages;
}

public class Transition : MonoBehaviour
{
    public Rows[] rows;
    private int rowCount;
    public GameObject transitionParent;
    private bool isFlipped = false;
    private WaitForSeconds rowWait = new WaitForSeconds(0.02f);
    private WaitForSeconds transitionWait = new WaitForSeconds(0.2f);
    public CanvasGroup transitionGroup;

    public IEnumerator StartTransition()
    {
        transitionGroup.alpha = 1;
        if (!isFlipped)
        {
            rowCount = -1;
            // Visits indexes 0 through 13, so rows needs at least 14 entries.
            while (rowCount < 13)
            {
                rowCount++;
                for (int j = 0; j < rows[rowCount].rowImages.Length; j++)
                {
                    // Each coroutine runs on the image's own component, so images animate in
                    // parallel, staggered by rowWait between rows.
                    rows[rowCount].rowImages[j].StartCoroutine(rows[rowCount].rowImages[j].ScaleImage(0.62f));
                }

                yield return rowWait;
            }
        }
        else
        {
            // The reverse pass visits 13 down to 0 and walks each row's images from last to first.
            rowCount = 14;
            
            while (rowCount > 0)
            {
                rowCount--;

                for (int j = rows[rowCount].rowImages.Length - 1; j >= 0; j--)
                {
                    rows[rowCount].rowImages[j].StartCoroutine(rows[rowCount].rowImages[j].ScaleImage(0.62f));
                }

                yield return rowWait;
            }
        }

        yield return transitionWait;

        if (!isFlipped)
        {
            rowCount = -1;
            while (rowCount < 13)
            {
                rowCount++;
                for (int j = 0; j < rows[rowCount].rowImages.Length; j++)
                {
                    rows[rowCount].rowImages[j].StartCoroutine(rows[rowCount].rowImages[j].ScaleImage(0));
                }

                yield return rowWait;
            }
            // isFlipped only changes after the scale-down, so both halves of a call use the same
            // direction.
            isFlipped = true;
        }
        else
        {
            rowCount = 14;
            while (rowCount > 0)
            {
                rowCount--;
                for (int j = rows[rowCount].rowImages.Length - 1; j >= 0; j--)
                {
                    rows[rowCount].rowImages[j].StartCoroutine(rows[rowCount].rowImages[j].ScaleImage(0));
                }

                yield return rowWait;
            }
            isFlipped = false;
        }

        yield return transitionWait;

        transitionGroup.alpha = 0;
    }
}
