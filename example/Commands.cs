/*
 * Turns typed lines into actions on the running scene and returns the text to print. Run splits a
 * line into words, parses every word after the first as an invariant-culture number, and hands the
 * result to the matching command. Click and Show find objects through All, which walks the tree
 * from each root given by Player.RootObjects. Show prints a compact tree of what is active:
 * Describe turns each object's UI components into short parts, and Flat decides when a child's
 * parts are folded onto its parent's line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The typed commands: wait SECONDS, click NAME [N], tap X Y, drag X1 Y1 X2 Y2, show [NAME].
/// </summary>
public static class Commands {
    public static string Run(string line) {
        // Any run of spaces separates words, so leading, trailing or doubled spaces make no empty
        // words; a blank line returns an empty string and prints nothing.
        string[] w = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) { return string.Empty; }
        // n[k] is the number for word k+1, or NaN when that word is not a number; for click the
        // button name lands in n[0] as NaN, which is why its count is read from n[1].
        float[] n = w.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
        switch (w[0]) {
            case "wait":
                // Each case breaks on a wrong count of numbers or a non-number, which falls
                // through to the usage text below, as does an unknown command.
                if (n.Length != 1 || float.IsNaN(n[0])) { break; }
                Player.Run(n[0]);
                return "waited " + w[1] + " s\n";
            case "click":
                if (w.Length < 2) { break; }
                // A count is cut to an integer, so "click OK 2.7" clicks the second OK; with no
                // count, or a count that is not a number, the first is clicked.
                return Click(w[1], w.Length > 2 && !float.IsNaN(n[1]) ? (int)n[1] : 1) + "\n";
            case "tap":
                if (n.Length != 2 || n.Any(float.IsNaN)) { break; }
                // A tap is a drag whose start and end are the same point.
                Player.Drag(new Vector3(n[0], n[1], 0f), new Vector3(n[0], n[1], 0f));
                return "tapped\n";
            case "drag":
                if (n.Length != 4 || n.Any(float.IsNaN)) { break; }
                Player.Drag(new Vector3(n[0], n[1], 0f), new Vector3(n[2], n[3], 0f));
                return "dragged\n";
            case "show":
                return Show(w.Length > 1 ? w[1] : null);
        }
        return "commands: wait SECONDS | click NAME [N] | tap X Y | drag X1 Y1 X2 Y2 | show [NAME] | quit\n";
    }

    /// <summary>Clicks the N-th button of that name through its onClick, then runs a frame.</summary>
    public static string Click(string name, int nth) {
        // Only objects of that name that carry a Button are counted, in depth-first order, so nth
        // 2 means the second such button; nth 0 or less skips nothing and takes the first.
        Button button = All().Where(go => go.name == name).Select(go => go.GetComponent<Button>()).Where(b => b != null).Skip(nth - 1).FirstOrDefault();
        if (button == null) { return "no button " + name; }
        if (!button.gameObject.activeInHierarchy) { return name + " is inactive"; }
        if (!button.IsInteractable()) { return name + " is not interactable"; }
        // The listeners are invoked directly and one frame of Player.FrameTime follows, so no tap
        // position or hit test plays a part in a click.
        button.onClick.Invoke();
        Player.Frame(Player.FrameTime);
        return "clicked " + name;
    }

    /// <summary>Every object of the scene, depth first.</summary>
    public static IEnumerable<GameObject> All() {
        return Player.RootObjects().SelectMany(Tree);
    }

    static IEnumerable<GameObject> Tree(GameObject go) {
        // Each object comes before its children, and each child's whole subtree comes before the
        // next child, because the enumeration recurses into every child Transform.
        return new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));
    }

    /// <summary>
    /// What is on the screen: one line an object; a child without children joins its parent's
    /// line; a CanvasGroup that is not interactable hides what is under it.
    /// </summary>
    public static string Show(string name) {
        StringBuilder sb = new StringBuilder();
        // Without a name the output starts at every root; with a name, only the first object of
        // that name in depth-first order is shown, and a name that matches nothing gives "nothing
        // to show".
        IEnumerable<GameObject> tops = name == null ? Player.RootObjects() : All().Where(go => go.name == name).Take(1);
        foreach (GameObject go in tops) { Show(go, 0, sb); }
        return sb.Length == 0 ? "nothing to show\n" : sb.ToString();
    }

    static void Show(GameObject go, int depth, StringBuilder sb) {
        // Inactive objects are left out together with everything under them.
        if (!go.activeInHierarchy) { return; }
        List<string> parts = Describe(go);
        List<GameObject> nested = new List<GameObject>();
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        foreach (Transform child in go.transform) {
            // A CanvasGroup that is not interactable hides all of its children, but the object's
            // own parts are still printed.
            if (!child.gameObject.activeInHierarchy || (group != null && !group.interactable)) { continue; }
            // Example: a Stars object with six empty Star children, all active, is flat, so its
            // parent's line gets "Stars=6/6 shown" instead of Stars getting a line of its own.
            if (Flat(child.gameObject)) {
                List<string> desc = Describe(child.gameObject);
                if (desc.Count > 0) { parts.Add(child.gameObject.name + "=" + string.Join(" ", desc)); }
            } else {
                nested.Add(child.gameObject);
            }
        }
        // Depth grows only when a line was written, so the children of an object with nothing to
        // describe print at that object's indent.
        if (parts.Count > 0) {
            sb.Append(' ', depth * 2).Append(go.name).Append(": ").AppendLine(string.Join(", ", parts));
            depth++;
        }
        foreach (GameObject child in nested) { Show(child, depth, sb); }
    }

    /// <summary>True when no child has children or anything to show.</summary>
    static bool Flat(GameObject go) {
        // An object without children is flat, because All over an empty sequence is true.
        return go.transform.Cast<Transform>().All(t => t.childCount == 0 && Describe(t.gameObject).Count == 0);
    }

    static List<string> Describe(GameObject go) {
        List<string> parts = new List<string>();
        Text text = go.GetComponent<Text>();
        if (text != null) { parts.Add("\"" + text.text.Replace("\n", "\\n") + "\""); }
        Image image = go.GetComponent<Image>();
        // The alpha is added only when it is below 1, with one decimal, and a missing sprite shows
        // as "-".
        if (image != null) { parts.Add("image " + (image.sprite == null ? "-" : image.sprite.name) + (image.color.a < 1f ? " a=" + image.color.a.ToString("F1") : "")); }
        Button button = go.GetComponent<Button>();
        if (button != null) { parts.Add(button.IsInteractable() ? "[button]" : "[button, off]"); }
        Slider slider = go.GetComponent<Slider>();
        if (slider != null) { parts.Add("slider " + slider.value.ToString("F2")); }
        CanvasGroup group = go.GetComponent<CanvasGroup>();
        Animator animator = go.GetComponent<Animator>();
        // When the same object also has an Animator, the group's alpha is left out and only its
        // interactable state is shown.
        if (group != null) { parts.Add((animator == null ? "alpha " + group.alpha.ToString("F1") + ", " : "") + (group.interactable ? "interactable" : "not interactable")); }
        if (animator != null) {
            parts.Add("animator " + animator.state + "/" + animator.lastTrigger + string.Concat(animator.integers.Select(p => " " + p.Key + "=" + p.Value)));
        }
        BallForPick ball = go.GetComponent<BallForPick>();
        // A Camera is looked up only for objects with a BallForPick; the ball's screen point,
        // rounded to whole pixels, can be typed back as "tap X Y".
        Camera cam = ball == null ? null : (Camera)UnityEngine.Object.FindObjectOfType(typeof(Camera));
        if (cam != null) {
            Vector2 p = RectTransformUtility.WorldToScreenPoint(cam, go.transform.position);
            parts.Add("ball type " + ball.typeNumber + ", tap " + p.x.ToString("F0") + " " + p.y.ToString("F0"));
        }
        if (go.transform.childCount > 0 && Flat(go)) {
            // Counts the children that are active themselves against all children, for example
            // "4/6 shown"; this is added only when the object is flat, so a plain list of items
            // gets a count instead of one line per item.
            parts.Add(go.transform.Cast<Transform>().Count(t => t.gameObject.activeSelf) + "/" + go.transform.childCount + " shown");
        }
        return parts;
    }
}
