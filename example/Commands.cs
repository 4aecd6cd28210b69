/*
 * Turns each typed line into one call on Host and returns the reply text. Run picks the action
 * from the first word and the word count: a click by object name, a horizontal finger drag stepped
 * frame by frame, a wait, a text dump of the screen, or quit. Anything it does not match returns
 * the usage line. Show prints the current menu state and the text and slider values of visible
 * active objects. It then lists the clickable objects that Host.Refusal does not refuse and, in
 * the Game state, the ball's position and the moving objects near and ahead of it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's finger as typed commands (click, drag, wait, show, quit), each one host call on the
/// engine stand-in. Returns what the player would be told.
/// </summary>
public static class Commands
{
    public static string Run(string line, Scene scene)
    {
        // RemoveEmptyEntries drops the gaps left by repeated spaces, so "  drag 100   300 "
        // becomes exactly three words.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line gives an empty reply, which Program leaves unprinted.
        if (words.Length == 0)
            return "";
        switch (words[0])
        {
            // The when guards mean a known word with the wrong word count falls through to the
            // usage text, as "click" alone or "wait 1 2" do.
            case "click" when words.Length == 2:
                // A null from Host.Click means the click went through; any other string is the
                // reason it was refused.
                string refusal = Host.Click(words[1]);
                return refusal == null ? "clicked " + words[1] : "refused: " + refusal;
            case "drag" when words.Length >= 3:
                // The optional fourth word is the drag length in seconds, 0.25 when left out.
                Drag(Number(words[1]), Number(words[2]), words.Length > 3 ? Number(words[3]) : 0.25f);
                return "dragged " + words[1] + " -> " + words[2];
            case "wait" when words.Length == 2:
                // A word that is not a number makes float.Parse throw inside Number, and Run does
                // not catch it.
                Host.Run(Number(words[1]));
                return "waited " + words[1] + " s";
            case "show":
                return Show(scene);
            case "quit":
                Host.Quit();
                return "quit";
        }
        return "commands: click NAME | drag FROM TO [SECONDS] | wait SECONDS | show | quit";
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same whatever the machine's locale.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>
    /// One finger down at screen x from, moved to x to over the given seconds, then lifted.
    /// </summary>
    public static void Drag(float from, float to, float seconds)
    {
        // Rounds the drag length to whole frames, never fewer than one; 0.25 s at a 0.05 s step
        // gives 5 frames.
        int frames = Math.Max(1, (int)Math.Round(seconds / Host.FrameStep));
        // Y stays fixed at a fifth of the screen height, so only the x coordinate changes.
        float y = Screen.height * 0.2f;
        for (int i = 0; i <= frames; i++)
        {
            // With i running from 0 to frames inclusive, the finger starts exactly at from and
            // ends exactly at to; from 100 to 300 over 4 frames visits 100, 150, 200, 250 and 300.
            Host.SetFinger(true, new Vector2(from + (to - from) * i / frames, y));
            Host.Step();
        }
        // The finger is lifted at the end point with one more step, so the release is processed
        // there.
        Host.SetFinger(false, new Vector2(to, y));
        Host.Step();
    }

    /// <summary>
    /// Walks from the object up through every parent, and one CanvasGroup with alpha at or below
    /// zero anywhere on that path hides it; interactable and blocksRaycasts are not looked at.
    /// </summary>
    static bool Visible(Transform t)
    {
        for (; t != null; t = t.parent)
            foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                if (group.alpha <= 0f)
                    return false;
        return true;
    }

    public static string Show(Scene scene)
    {
        StringBuilder text = new StringBuilder();
        text.AppendLine("screen: " + MenuStates.curMenuState);
        // Both the label pass and the button pass use this one snapshot of active objects.
        List<GameObject> active = Host.Objects.Where(o => o.activeInHierarchy).ToList();
        foreach (GameObject o in active)
        {
            // Text is tried first and TMP_Text second; a Slider overrides both with whole-number
            // "value / max", so 3.6 of 10 prints as "4 / 10".
            string shown = o.GetComponent<Text>()?.text ?? o.GetComponent<TMPro.TMP_Text>()?.text;
            if (o.GetComponent<Slider>() is Slider slider)
                shown = slider.value.ToString("0", CultureInfo.InvariantCulture) + " / " + slider.maxValue.ToString("0", CultureInfo.InvariantCulture);
            // Empty or hidden labels are skipped, and newlines become spaces so that each object
            // stays on one output line.
            if (!string.IsNullOrEmpty(shown) && Visible(o.transform))
                text.AppendLine("  " + o.name + ": " + shown.Replace("\n", " "));
        }
        // A button is anything with a Button or an EventTrigger that sits on a RectTransform, is
        // visible and is not refused by Host. The sprite name is added in brackets only when it
        // differs from the object name, as with "MusicToggle [MusicToggleOn]".
        IEnumerable<string> buttons = active
            .Where(o => (o.GetComponent<Button>() != null || o.GetComponent<UnityEngine.EventSystems.EventTrigger>() != null)
                && o.transform is RectTransform && Visible(o.transform) && Host.Refusal(o) == null)
            .Select(o => o.GetComponent<Image>()?.sprite is Sprite sprite && sprite.name != o.name ? o.name + " [" + sprite.name + "]" : o.name);
        text.AppendLine("buttons: " + string.Join(", ", buttons));
        // An active preview or sequence ball prints its material name.
        foreach (Renderer ball in new[] { scene.unlockBall.previewBall, scene.unlockBall.sequenceBall })
            if (ball.gameObject.activeInHierarchy)
                text.AppendLine(ball.name + ": " + ball.material.name);
        // Position details are printed only while playing with the player active.
        if (MenuStates.curMenuState == MenuStates.States.Game && scene.player.activeInHierarchy)
        {
            Vector3 ball = scene.player.transform.position;
            // The screen x is in the same coordinates that drag takes.
            Vector3 onScreen = scene.camera.WorldToScreenPoint(ball);
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "ball: x {0:0.00} (screen x {1:0}), y {2:0.00}, z {3:0.0}", ball.x, onScreen.x, ball.y, ball.z));
            // Keeps moving objects whose z is past ball.z - 1, which includes ones less than a
            // unit behind, nearest first.
            foreach (LinearObjectMovement moving in UnityEngine.Object.FindObjectsOfType<LinearObjectMovement>()
                .Where(m => m.transform.position.z > ball.z - 1f).OrderBy(m => m.transform.position.z))
            {
                Vector3 p = moving.transform.position;
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "  ahead: {0} x {1:0.00} (screen x {2:0}) z {3:0.0}",
                    moving.tag, p.x, scene.camera.WorldToScreenPoint(new Vector3(p.x, ball.y, ball.z)).x, p.z));
            }
        }
        // TrimEnd drops the newline that AppendLine leaves after the last line.
        return text.ToString().TrimEnd();
    }
}
