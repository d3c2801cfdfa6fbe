// The host's part: builds the city scene and plays the commands typed on standard input, one a line (a name with spaces in double quotes).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Numbers are read with the invariant culture, so "0.5" parses the same whatever the machine's
    /// locale.
    /// </summary>
    static readonly CultureInfo inv = CultureInfo.InvariantCulture;

    public static void Main()
    {
        CityScene.Build();
        // Unity runs the scene's first frame (Awake, Start) before any input reaches it.
        Engine.Frame();
        string line;
        // The loop ends when standard input ends, which ReadLine reports as null.
        while ((line = Console.ReadLine()) != null)
        {
            // Each word is either a quoted run or a run of non-spaces, with its quotes trimmed.
            // For example, show "Signal (1)" gives the words show and Signal (1).
            var words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
            // Blank lines and lines starting with # are skipped.
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                // Reflection wraps exceptions thrown inside invoked methods, so the inner message
                // is printed when there is one. A failing command does not stop the loop.
                Console.WriteLine("? " + (e.InnerException ?? e).Message);
            }
        }
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "frames":
                // Runs the given number of frames; zero or a negative count runs none.
                for (int i = int.Parse(w[1]); i > 0; i--) Engine.Frame();
                break;
            case "key":
                // The key name is matched ignoring case. Any third word other than "down" releases
                // the key.
                Input.SetKey(Enum.Parse<KeyCode>(w[1], true), w[2] == "down");
                break;
            case "axis":
                Input.SetAxis(w[1], float.Parse(w[2], inv));
                break;
            case "tilt":
                // Only the x part of the acceleration is set; y and z stay 0.
                Input.acceleration = new Vector3(float.Parse(w[1], inv), 0, 0);
                break;
            case "click":
                Click(Find(w[1]), w[2], w.Skip(3).ToArray());
                break;
            case "set":
                var typeAndField = w[2].Split('.');
                // The object "-" sets a static field of the named type (UserPrefs, Constants).
                var target = w[1] == "-" ? null : Component(Find(w[1]), typeAndField[0]);
                // A static type is looked up in the assembly that defines UserPrefs. For example,
                // set - Constants.isRun true sets the static field with a null target. First()
                // throws when no public member has that name.
                var member = (target != null ? target.GetType() : typeof(UserPrefs).Assembly.GetType(typeAndField[0])).GetMember(typeAndField[1]).First();
                var field = member as FieldInfo;
                // A member that is neither a field nor a property, such as a method, fails the
                // property cast.
                if (field != null) field.SetValue(target, Parse(w[3], field.FieldType));
                else ((PropertyInfo)member).SetValue(target, Parse(w[3], ((PropertyInfo)member).PropertyType));
                break;
            case "show":
                foreach (var g in FindAll(w[1])) Show(g);
                break;
            case "gizmos":
                foreach (var drawn in Gizmos.drawn) Console.WriteLine(drawn);
                break;
            default:
                Console.WriteLine("? unknown command " + w[0]);
                break;
        }
    }

    static GameObject Find(string name)
    {
        return FindAll(name)[0];
    }

    /// <summary>The scene's object of that name, else every active object so named (arrows, effects made at run time).</summary>
    static GameObject[] FindAll(string name)
    {
        var named = CityScene.Find(name);
        var found = named != null ? new[] { named } : UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).ToArray();
        // Throwing here means Find's [0] never meets an empty array.
        if (found.Length == 0) throw new ArgumentException("no object " + name);
        return found;
    }

    static Component Component(GameObject g, string typeName)
    {
        // Components are matched by short type name, and the first match is taken.
        var c = Components(g).FirstOrDefault(x => x.GetType().Name == typeName);
        if (c == null) throw new ArgumentException(g.name + " has no " + typeName);
        return c;
    }

    static Component[] Components(GameObject g)
    {
        return g.GetComponents<Component>();
    }

    /// <summary>Calls the public method on the first component that has it, as a UI button or animation event would; an
    /// overload whose parameters do not read the arguments gives way to the next. A result and the ref arguments are printed.</summary>
    static void Click(GameObject g, string methodName, string[] args)
    {
        Exception unread = null;
        foreach (var c in Components(g))
        {
            // Only methods whose argument count fits are tried. For example, a method (a, b, c =
            // 1) accepts two or three arguments.
            foreach (var m in c.GetType().GetMethods().Where(x => x.Name == methodName && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && args.Length <= x.GetParameters().Length))
            {
                var ps = m.GetParameters();
                object[] values;
                try
                {
                    // Missing trailing arguments take the parameter's declared default.
                    values = ps.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
                }
                catch (Exception e)
                {
                    // The failure is remembered and thrown at the end only if no later overload
                    // fits.
                    unread = e;
                    continue;
                }
                // The first overload that reads the arguments is invoked. Later ones are not
                // tried, even if the invocation throws.
                var result = m.Invoke(c, values);
                // Invoke writes ref and out results back into values, so they are read from that
                // array after the call.
                var shown = ps.Where(p => p.ParameterType.IsByRef).Select(p => p.Name + "=" + Format(values[p.Position])).ToList();
                if (m.ReturnType != typeof(void)) shown.Insert(0, Format(result));
                if (shown.Count > 0) Console.WriteLine(g.name + "." + methodName + " = " + string.Join(" ", shown));
                return;
            }
        }
        throw unread ?? new ArgumentException(g.name + " has no method " + methodName);
    }

    static object Parse(string s, Type t)
    {
        // A ref parameter is read as its element type.
        if (t.IsByRef) return Parse(s, t.GetElementType());
        if (t.IsArray)
        {
            // An array's items are separated by ';'.
            var items = s.Split(';');
            var array = Array.CreateInstance(t.GetElementType(), items.Length);
            for (int i = 0; i < items.Length; i++) array.SetValue(Parse(items[i], t.GetElementType()), i);
            return array;
        }
        if (t == typeof(string)) return s;
        if (t == typeof(bool)) return bool.Parse(s);
        if (t == typeof(int)) return int.Parse(s, inv);
        if (t == typeof(float)) return float.Parse(s, inv);
        // Enum names are matched case-sensitively here, unlike the key command.
        if (t.IsEnum) return Enum.Parse(t, s);
        if (t == typeof(Vector3) || t == typeof(Vector2))
        {
            // Parentheses are trimmed, so "(1,2,3)" and "1,2,3" both work. Too few numbers throw
            // on indexing.
            var v = s.Trim('(', ')').Split(',').Select(x => float.Parse(x, inv)).ToArray();
            return t == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v[2]);
        }
        if (t == typeof(GameObject)) return Find(s);
        // Takes the first component on the named object that is an instance of the wanted type.
        // First() throws when there is none.
        if (typeof(Component).IsAssignableFrom(t)) return Components(Find(s)).First(t.IsInstanceOfType);
        throw new ArgumentException("cannot read a " + t.Name);
    }

    static void Show(GameObject g)
    {
        var parent = g.transform.parent;
        Console.WriteLine(g.name + " active=" + g.activeInHierarchy + " parent=" + (parent != null ? parent.name : "none")
            + " pos=" + g.transform.position + " rot=" + g.transform.eulerAngles);
        // Transform is skipped because the position and rotation are already printed above.
        foreach (var c in Components(g).Where(x => x.GetType() != typeof(Transform)))
        {
            var name = c.GetType().Name;
            var enabled = c.GetType().GetMember("enabled").FirstOrDefault() as PropertyInfo;
            if (enabled != null) Console.WriteLine("  " + name + ".enabled = " + Format(enabled.GetValue(c)));
            foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
            {
                Console.WriteLine("  " + name + "." + f.Name + " = " + Format(f.GetValue(c)));
            }
        }
    }

    static string Format(object v)
    {
        // Mesh is tested first because it is also a UnityEngine.Object and would otherwise print
        // only its name.
        if (v is Mesh) return ((Mesh)v).vertices.Length + " vertices";
        // The Unity bool test prints a destroyed object as "null". A real null falls through to
        // the next line.
        if (v is UnityEngine.Object) return (UnityEngine.Object)v ? ((UnityEngine.Object)v).name : "null";
        if (v == null) return "null";
        // Dictionaries are tested before IEnumerable because they are enumerable too. Strings are
        // excluded below so they print whole rather than as characters.
        if (v is IDictionary) return "{" + string.Join(", ", ((IDictionary)v).Keys.Cast<object>().Select(k => k + ": " + Format(((IDictionary)v)[k]))) + "}";
        if (v is IEnumerable && !(v is string)) return "[" + string.Join(", ", ((IEnumerable)v).Cast<object>().Select(Format)) + "]";
        return Convert.ToString(v, inv);
    }
}
