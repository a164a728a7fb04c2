// A person's taps, typing and keys, one command a line (see README), and the screen that they see.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Firebase.Messaging;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class Engine
{
    /// <summary>
    /// Covers public and non-public, instance and static members, so a command path can reach
    /// private serialized fields and static state as well as public ones.
    /// </summary>
    const BindingFlags members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    public void Command(string line)
    {
        // Runs of spaces collapse, so "tap  A.B" still gives two words; an empty or all-blank line
        // returns before anything runs.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // Everything after the second word, rejoined with single spaces: for "set
        // UIController.existingUserID.text 88018 12" the value is "88018 12".
        string rest = string.Join(" ", w.Skip(2));
        // The whole command runs inside Run, so a missing word (w[1] out of range), an unknown
        // member or a failed parse is added to errors and printed, not thrown to the caller.
        Run(() =>
        {
            switch (w[0])
            {
                case "set": Set(w[1], rest); break;
                case "tap": Tap(w[1], w.Skip(2).ToArray()); break;
                // Runs one frame so Update sees the key; Frame clears Input.down at its end, so
                // the key counts for that frame only.
                case "key": Input.down.Add(Enum.Parse<KeyCode>(w[1])); Frames(1); break;
                case "frames": Frames(int.Parse(w[1])); break;
                case "pause": case "resume":
                    // Every live script gets OnApplicationPause, with true for "pause" and false
                    // for "resume".
                    foreach (MonoBehaviour s in Scripts()) s.Send("OnApplicationPause", w[0] == "pause");
                    break;
                case "token": FirebaseMessaging.DeliverToken(w[1]); break;
                case "message":
                    FirebaseMessaging.DeliverMessage(new FirebaseMessage { From = w[1], Notification = new FirebaseNotification { Title = w[2], Body = string.Join(" ", w.Skip(3)) } });
                    break;
                case "world": GameSparksBackend.Load(w[1]); break;
                // SetAvailable also raises GameSparksAvailable, so the game reacts as it would to
                // a lost or restored connection.
                case "offline": case "online": GS.SetAvailable(w[0] == "online"); break;
                // Write rather than WriteLine, since Screen already ends every line with a
                // newline.
                case "screen": output.Write(Screen()); break;
                default: output.WriteLine("Unknown command: " + w[0]); break;
            }
        });
    }

    // "GameManager" is the live script of that name, or the class itself for its statics.
    static object Target(string name, out Type type)
    {
        // Falls back to components on the root objects, active or not, so a script on an inactive
        // root object, such as Gamespark right after LoginScene loads, is still found; the truth
        // test skips destroyed components.
        object script = Scripts().FirstOrDefault(s => s.GetType().Name == name)
                        ?? GameObject.all.SelectMany(go => go.components).FirstOrDefault(c => c && c.GetType().Name == name);
        // With no live script, target is null and only statics can be reached; First throws when
        // no type has that name, and Run reports it.
        type = script != null ? script.GetType() : typeof(GameManager).Assembly.GetTypes().First(t => t.Name == name);
        return script;
    }

    /// <summary>
    /// Turns one command word into the type of the member being set or the parameter being passed.
    /// </summary>
    static object Convert(string value, Type to, object target)
    {
        if (to == typeof(string)) return value;
        if (to.IsEnum) return Enum.Parse(to, value);
        // Comma-separated numbers with empty entries dropped: "1,-2,,3" gives [1, -2, 3].
        if (to == typeof(List<sbyte>)) return value.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(sbyte.Parse).ToList();
        // For a component type the word names a field on target, and that field's current value is
        // passed: "tap UIController.GetLeaderboardDataDiv divDropdownLB" passes the script's own
        // divDropdownLB.
        if (typeof(Component).IsAssignableFrom(to)) return target.GetType().GetField(value, members).GetValue(target);
        // Anything else goes through ChangeType, so "3" becomes an int and "true" a bool, parsed
        // with the current culture.
        return System.Convert.ChangeType(value, to);
    }

    // set UIController.existingUserID.text 8801812345678
    void Set(string path, string value)
    {
        // The first name picks the target; each later name is a field or property reached from the
        // one before.
        string[] names = path.Split('.');
        Type type;
        object target = Target(names[0], out type);
        for (int i = 1; i < names.Length; i++)
        {
            FieldInfo field = type.GetField(names[i], members);
            // A field is preferred; a property of the same name is looked up only when there is no
            // such field.
            PropertyInfo property = field == null ? type.GetProperty(names[i], members) : null;
            // When neither exists, property is null and this throws, which Command's Run reports.
            Type memberType = field != null ? field.FieldType : property.PropertyType;
            if (i == names.Length - 1)
            {
                object converted = Convert(value, memberType, target);
                if (field != null) field.SetValue(target, converted);
                else property.SetValue(target, converted);
                return;
            }
            // An earlier name walks down: its value becomes the target, and its declared type is
            // used to look up the next name.
            target = field != null ? field.GetValue(target) : property.GetValue(target);
            type = memberType;
        }
    }

    // tap UIController.AuthenticateBtn; tap UIController.GetLeaderboardDataDiv divDropdownLB
    void Tap(string path, string[] args)
    {
        // The last dot splits the script part from the method name; a path with no dot makes
        // Substring throw, which Run reports.
        int dot = path.LastIndexOf('.');
        Type type;
        object target = Target(path.Substring(0, dot), out type);
        MethodInfo[] named = type.GetMethods(members).Where(m => m.Name == path.Substring(dot + 1)).ToArray();
        // An overload whose parameter count equals the argument count wins; otherwise a
        // one-parameter overload is used, and First throws if there is none.
        MethodInfo method = named.FirstOrDefault(m => m.GetParameters().Length == args.Length) ?? named.First(m => m.GetParameters().Length == 1);
        ParameterInfo[] parameters = method.GetParameters();
        // For three words "a b c" and a one-parameter method, the single argument is "a b c".
        if (parameters.Length == 1 && args.Length > 1) args = new[] { string.Join(" ", args) };
        // Static methods are invoked with no instance; an exception inside the method arrives
        // wrapped in TargetInvocationException, which Run unwraps.
        method.Invoke(method.IsStatic ? null : target, parameters.Select((p, i) => Convert(args[i], p.ParameterType, target)).ToArray());
    }

    /// <summary>
    /// A text snapshot: the scene name in brackets, then one line per active object, indented two
    /// spaces per level.
    /// </summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder("[" + SceneManager.GetActiveScene().name + "]\n");
        foreach (GameObject go in GameObject.all.ToList()) Print(go, 0, screen);
        return screen.ToString();
    }

    static void Print(GameObject go, int depth, StringBuilder screen)
    {
        // Returning here also skips the whole subtree, as children are printed only from their
        // parent's call.
        if (!go.activeSelf) return;
        screen.Append(new string(' ', depth * 2)).Append(go.name);
        foreach (Component c in go.components)
        {
            // Newlines are escaped so each object keeps to one line.
            if (c is Text) screen.Append(" text=\"").Append(((Text)c).text.Replace("\n", "\\n")).Append('"');
            // Colours are compared by their text form, and only text that is not white shows a
            // colour.
            if (c is Text && ((Text)c).color.ToString() != Color.white.ToString()) screen.Append(" color=").Append(((Text)c).color);
            if (c is InputField) screen.Append(" input=\"").Append(((InputField)c).text).Append('"');
            Dropdown d = c as Dropdown;
            // The choice is empty when value is past the options, for example when no options have
            // been added yet.
            if (d != null) screen.Append(" choice=\"").Append(d.value < d.options.Count ? d.options[d.value].text : "").Append('"');
            if (c is Toggle) screen.Append(" on=").Append(((Toggle)c).isOn);
            // Selectable covers buttons, toggles, input fields and dropdowns, so any of them that
            // cannot be used is marked.
            if (c is Selectable && !((Selectable)c).interactable) screen.Append(" (disabled)");
            if (c is Button) screen.Append(" [button]");
            if (c is Image && ((Image)c).sprite) screen.Append(" sprite=").Append(((Image)c).sprite.name);
        }
        Vector3 p = go.transform.position;
        // Only a position off the origin is shown: Anim's "one" prints " at (-300.0, 800.0, 0.0)"
        // or similar.
        if (p.x != 0 || p.y != 0 || p.z != 0) screen.Append(" at ").Append(p);
        screen.Append('\n');
        foreach (Transform child in go.transform.children.ToList()) Print(child.gameObject, depth + 1, screen);
    }
}
