// The Unity engine's part for the game's scripts: builds LoginScene, Tournament and Practice from their scripts,
// fills the scene fields as the scenes would, runs the frames and coroutines, and carries out a person's taps,
// typing and keys given as commands. The start (Program.cs) and the tests both run the game through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Firebase.Messaging;
using GameSparks.Api.Messages;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public partial class Engine
{
    // Where a field's object sits in the scene: the object named on the right holds it.
    static readonly Dictionary<string, string> layout = new Dictionary<string, string>
    {
        ["existingUserID"] = "ExistingPanel", ["passInputField"] = "ExistingPanel", ["OTPCode"] = "OTPPanel",
        ["newUserID"] = "RegPanel", ["rulesPanel"] = "RegPanel", ["displayName"] = "RegPanel", ["District"] = "RegPanel", ["distDDBoxText"] = "District",
        ["nameText"] = "MainPanel", ["districtText"] = "MainPanel", ["p1LvlText"] = "MainPanel", ["pointTextp1"] = "MainPanel",
        ["MainPanelInfo"] = "MainPanel", ["btnMainPanelPlayTourney"] = "MainPanel", ["btnCertificate"] = "MainPanel",
        ["matchInfoText"] = "NatTourPanel", ["matchCountText"] = "NatTourPanel", ["btnChalPlay"] = "NatTourPanel",
        ["LBPlayerList"] = "LeaderboardPanel", ["divDropdownLB"] = "LeaderboardPanel", ["distDropdownLB"] = "LeaderboardPanel",
        ["Agree"] = "rulesPanel", ["btnAgree"] = "rulesPanel", ["matchCountDownTxt"] = "MatchCountDownPanel",
        ["cfImage"] = "CertificatePanel", ["p1CrtfktName"] = "CertificatePanel", ["p1CrtfktMsg"] = "CertificatePanel",
        ["p1CrtfktDisDiv"] = "CertificatePanel", ["btnShareCertificate"] = "CertificatePanel", ["btnDownloadCertificate"] = "CertificatePanel",
    };

    /// <summary>
    /// Full text of every exception that Run caught, in the order they happened; it is kept for the
    /// caller and never cleared here.
    /// </summary>
    public readonly List<string> errors = new List<string>();
    public TextWriter output = Console.Out;
    /// <summary>
    /// Used both for the sleep after each frame and for Time.deltaTime: 33 gives 0.033 seconds.
    /// </summary>
    public int frameMilliseconds = 33;

    /// <summary>A new run: nothing of an earlier one is left, and LoginScene loads on the first frame.</summary>
    public Engine()
    {
        // Much of this state is static and shared by every Engine, so a new one must reset it all
        // or an earlier run's objects, coroutines and handlers would carry over.
        foreach (GameObject go in GameObject.all.ToList()) Object.Destroy(go);
        Coroutine.running.Clear();
        PlayerPrefs.Load(null);
        Input.down.Clear();
        Application.quit = false;
        GS.Reset();
        ScriptMessage.Listener = null;
        FirebaseMessaging.Reset();
        GameSparksBackend.Reset();
        // Only marked as pending; the scene is built at the start of the first Frame.
        SceneManager.pending = "LoginScene";
    }

    /// <summary>
    /// Scripts set Application.quit; Frames stops at the next frame once it is true.
    /// </summary>
    public bool Quit { get { return Application.quit; } }

    public void Frames(int count)
    {
        // A count of zero or less runs nothing.
        for (int i = 0; i < count && !Quit; i++)
        {
            Frame();
            // The sleep makes wall-clock time pass about as it would between real frames.
            Thread.Sleep(frameMilliseconds);
        }
    }

    void Frame()
    {
        // Loading first lets the new scene's scripts get Awake and Start in this same frame.
        if (SceneManager.pending != null) LoadScene();
        Time.deltaTime = frameMilliseconds / 1000f;
        // Each message goes through its own Run, so one script's exception does not stop the
        // others; the flag is set before the call, so a script whose Awake threw is not woken
        // again.
        foreach (MonoBehaviour s in Scripts().Where(s => !s.awoken)) { s.awoken = true; Run(() => s.Send("Awake")); }
        foreach (MonoBehaviour s in Scripts().Where(s => !s.started)) { s.started = true; Run(() => s.Send("Start")); }
        // Update and FixedUpdate each run exactly once per frame, in that order.
        foreach (MonoBehaviour s in Scripts()) Run(() => s.Send("Update"));
        foreach (MonoBehaviour s in Scripts()) Run(() => s.Send("FixedUpdate"));
        // Coroutines waiting on anything but WaitForEndOfFrame step first; the end-of-frame ones
        // step after all of them.
        StepCoroutines(false);
        StepCoroutines(true);
        // Cleared last, so a key added by the "key" command is seen by every step of exactly one
        // frame.
        Input.down.Clear();
    }

    // Live scripts on active objects; each is checked again when its turn comes, as a script may destroy another.
    static IEnumerable<MonoBehaviour> Scripts()
    {
        // Every root is walked with its children, so scripts on child objects are included; only
        // those whose object is active in the hierarchy count.
        return GameObject.all.ToList().SelectMany(All).SelectMany(go => go.components.OfType<MonoBehaviour>())
            .Where(s => s.gameObject.activeInHierarchy).ToList().Where(s => s);
    }

    static IEnumerable<GameObject> All(GameObject go)
    {
        // Depth first, a parent before its children.
        return new[] { go }.Concat(go.transform.children.SelectMany(child => All(child.gameObject)));
    }

    void StepCoroutines(bool endOfFrame)
    {
        // A copy is walked, so coroutines started or removed while stepping do not disturb this
        // pass; a new one waits for the next pass.
        foreach (Coroutine c in Coroutine.running.ToList())
        {
            object waitingOn = c.routine.Current;
            WWW www = waitingOn as WWW;
            if (!c.owner) Coroutine.running.Remove(c);
            else if (endOfFrame == waitingOn is WaitForEndOfFrame && (www == null || www.isDone))
            {
                // A coroutine steps only when its wait kind matches this pass and any WWW it
                // yielded is done; any other yielded value, null included, waits exactly one
                // frame. One that finishes or throws is removed, so a failing coroutine is not
                // retried.
                Run(() => { if (!c.routine.MoveNext()) Coroutine.running.Remove(c); }, () => Coroutine.running.Remove(c));
            }
        }
    }

    void Run(Action action, Action onError = null)
    {
        try { action(); }
        catch (Exception e)
        {
            // The reflection wrapper is removed so the message shown is the script's own
            // exception.
            Exception error = e is TargetInvocationException ? e.InnerException : e;
            errors.Add(error.ToString());
            output.WriteLine("Exception: " + error.Message);
            if (onError != null) onError();
        }
    }

    #region SCENES
    void LoadScene()
    {
        // Cleared before building, so a scene that a script requests during this frame is kept for
        // the next frame.
        string scene = SceneManager.pending;
        SceneManager.pending = null;
        // Objects marked keep survive the load; all other objects are destroyed.
        foreach (GameObject go in GameObject.all.Where(go => !go.keep).ToList()) Object.Destroy(go);
        SceneManager.active = scene;

        List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        Dictionary<string, GameObject> objects = new Dictionary<string, GameObject>();
        // Each object made here is recorded by name, so Place reuses it when a field has the same
        // name.
        Func<string, Type[], GameObject> add = (name, types) =>
        {
            GameObject go = objects[name] = new GameObject(name);
            foreach (Type t in types) scripts.Add((MonoBehaviour)go.AddComponent(t));
            return go;
        };
        // Every scene gets a UIController; any scene other than LoginScene and Tournament gets
        // nothing else.
        add("UIController", new[] { typeof(UIController) });
        if (scene == "LoginScene")
        {
            add("GameManager", new[] { typeof(GameManager) });
            // Being inactive, Gamespark's scripts are left out of Scripts(), so they get no Awake
            // or Start until the object is activated, yet they are still filled below.
            add("Gamespark", new[] { typeof(GameSparkManager), typeof(GameSparksUnity) }).SetActive(false);
            add("Anim", new[] { typeof(Anim) });
        }
        else if (scene == "Tournament")
        {
            add("ChessBoard", new[] { typeof(cgChessBoardScript) });
        }
        // Filling waits until every object exists, so a script-typed field can point at a script
        // on any object in the scene.
        foreach (MonoBehaviour script in scripts) Fill(script, scripts, objects);

        foreach (GameManager gm in scripts.OfType<GameManager>())
        {
            gm.SecurityEnabled = true;
            gm.IsIOS = false;
        }
        foreach (Anim anim in scripts.OfType<Anim>())
        {
            anim.one.position = new Vector3(-300, 800, 0);
            anim.two.position = new Vector3(300, 800, 0);
            anim.three.position = new Vector3(0, 800, 0);
            anim.four.position = new Vector3(0, 0, 0);
            anim.five.position = new Vector3(0, -2000, 0);
        }
        foreach (UIController ui in scripts.OfType<UIController>())
        {
            // The district table is static and is filled once per process; later loads reuse it.
            if (LeaderBoards.DistUnderDiv.Count == 0) LeaderBoards.PopulateDistUnderDiv();
            ui.District.captionText = ui.distDDBoxText;
            // Index 0 is the placeholder, followed by every district from the "All" list.
            ui.District.AddOptions(new[] { "Select your district" }.Concat(LeaderBoards.DistUnderDiv["All"]).ToList());
            ui.divDropdownLB.AddOptions(new List<string> { "All", "Dhaka", "Chittagong", "Rajshahi", "Khulna", "Barisal", "Sylhet", "Mymensingh", "Rangpur" });
            ui.distDropdownLB.AddOptions(new List<string> { "All" });
            ui.cfImage.rectTransform.anchorMin = new Vector2(0.1f, 0.25f);
            ui.cfImage.rectTransform.anchorMax = new Vector2(0.9f, 0.75f);
        }
    }

    // A field gets the scene's script of its type or the scene's object of its name, else a new object named
    // after the field; sprites are blank placeholders.
    static void Fill(MonoBehaviour script, List<MonoBehaviour> scripts, Dictionary<string, GameObject> objects)
    {
        // Only instance fields that are public or marked SerializeField are filled; static fields
        // are left alone.
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                     .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField))))
        {
            Type t = f.FieldType;
            // Gets the first script of this scene that fits the type, or null when there is none,
            // as for a GameManager field in Tournament.
            if (typeof(MonoBehaviour).IsAssignableFrom(t)) f.SetValue(script, scripts.FirstOrDefault(t.IsInstanceOfType));
            else if (t == typeof(GameObject)) f.SetValue(script, Place(f.Name, script, objects));
            else if (typeof(Component).IsAssignableFrom(t)) f.SetValue(script, Place(f.Name, script, objects).GetComponent(t));
            else if (t == typeof(Sprite)) f.SetValue(script, new Sprite { name = f.Name });
            else if (t == typeof(Sprite[])) f.SetValue(script, Enumerable.Range(0, 3).Select(i => new Sprite { name = f.Name + i }).ToArray());
        }
    }

    static GameObject Place(string name, MonoBehaviour script, Dictionary<string, GameObject> objects)
    {
        GameObject go;
        // One object per name per scene: fields with the same name share it, as does an object
        // made by add.
        if (objects.TryGetValue(name, out go)) return go;
        go = objects[name] = new GameObject(name);
        string holder;
        if (name == "Agree") Place("rulesPanel", script, objects).transform.GetChild(1); // the rules panel's third child
        // The holder is placed first, recursively, so distDDBoxText ends up under District, under
        // RegPanel, under the script's object; a name not in layout goes straight under the
        // script's object.
        go.transform.SetParent(layout.TryGetValue(name, out holder) ? Place(holder, script, objects).transform : script.transform);
        // Objects named "...Panel" start inactive unless the name holds "DeadPcs", as does
        // btnCertificate; so OTPPanel starts hidden, and existingUserID is active but unseen under
        // the inactive ExistingPanel.
        go.SetActive((!name.EndsWith("Panel") || name.Contains("DeadPcs")) && name != "btnCertificate");
        return go;
    }
    #endregion
}
