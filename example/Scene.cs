// The scene that Unity's editor would hold: one GameObject per script of src/, each public field
// filled as the Inspector would, with the scene's values. It also plays the player's input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using static System.FormattableString;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    public const float FrameTime = 1 / 60f;
    readonly List<GameObject> roots = new List<GameObject>();
    readonly Dictionary<Type, MonoBehaviour> scripts = new Dictionary<Type, MonoBehaviour>();

    public Scene()
    {
        PlayerLoop.Clear();
        var canvas = new GameObject("Canvas");
        foreach (var type in typeof(GameController).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(MonoBehaviour))).OrderBy(t => t.Name))
        {
            var go = new GameObject(type.Name);
            roots.Add(go);
            scripts[type] = (MonoBehaviour)go.AddComponent(type);
        }
        roots.Add(canvas);

        // A script field gets that script; a UI or GameObject field a child of the canvas named after it.
        foreach (var script in scripts.Values)
            foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (scripts.TryGetValue(field.FieldType, out var other))
                    field.SetValue(script, other);
                else if (field.FieldType == typeof(Sprite))
                    field.SetValue(script, new Sprite(field.Name));
                else if (field.FieldType == typeof(GameObject))
                    field.SetValue(script, Child(canvas, field.Name));
                else if (field.FieldType.IsSubclassOf(typeof(Component)))
                    field.SetValue(script, Child(canvas, field.Name).AddComponent(field.FieldType));
            }

        var game = Get<GameController>();
        game.packageName = "com.example.spinner";
        foreach (var sound in typeof(SoundController).GetFields().Select(f => (AudioSource)f.GetValue(Get<SoundController>())))
            sound.transform.SetParent(game.SoundGameObject.transform);

        var spinner = Get<SpinnerControl>();
        spinner.speedCoef = 1;
        spinner.maxSpins = 3;
        spinner.gameObject.AddComponent<Rigidbody2D>().angularDrag = 0.5f;

        var shop = Get<ShopManager>();
        shop.smoothTime = 0.1f;
        shop.PanelOpenedPos.transform.position = new Vector3(0, 0, 0);
        shop.PanelClosedPos.transform.position = new Vector3(0, -1000, 0);
        shop.transform.position = shop.PanelClosedPos.transform.position;
        shop.gameObject.AddComponent<Image>();

        // Each shop tab button of the upgrades holds a label and its arrow.
        foreach (var button in typeof(UpgradeManager).GetFields().Where(f => f.Name.EndsWith("ShopButton")).Select(f => (Button)f.GetValue(Get<UpgradeManager>())))
        {
            Child(button.gameObject, button.name + "Label");
            Child(button.gameObject, button.name + "Arrow").AddComponent<Image>();
        }

        // Each skin: a Button, child 0 its image, child 1 the lock, a Button over it.
        for (int i = 0; i < 5; i++)
        {
            var skin = Child(Get<SpinnerShopManager>().gameObject, "Skin" + i);
            skin.AddComponent<Button>();
            Child(skin, "Skin" + i + "Image").AddComponent<Image>().sprite = new Sprite("Skin" + i);
            var lockButton = Child(skin, "Skin" + i + "Lock");
            lockButton.AddComponent<Button>();
            lockButton.AddComponent<Image>();
        }

        var earning = Get<RestlessEarningManager>();
        earning.maxEarnedCoins = 500;
        earning.buffText.AddComponent<Text>();
        foreach (var panel in new[] { game.GAMEOVER_CG, earning.EARNINGPANEL_CG, earning.GETCOINPANEL_GC, earning.AWARDPANEL_GC, earning.GAMEOVERPANEL_GC })
            game.DisableCG(panel);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    public T Get<T>() where T : MonoBehaviour => (T)scripts[typeof(T)];

    public void Start() => PlayerLoop.Start();
    public void Quit() => PlayerLoop.Quit();

    public void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            PlayerLoop.Frame(FrameTime);
    }

    /// <summary>Presses the mouse at (x1, 0) and releases it at (x2, 0) a frame later.</summary>
    public void Swipe(float x1, float x2)
    {
        PlayerLoop.MouseDown(new Vector3(x1, 0, 0));
        PlayerLoop.Frame(FrameTime);
        PlayerLoop.MouseUp(new Vector3(x2, 0, 0));
        PlayerLoop.Frame(FrameTime);
    }

    /// <summary>
    /// "Script.Method": the button wired to that public method; else the topmost Button under the
    /// object of that name. False where there is none.
    /// </summary>
    public bool Tap(string name)
    {
        var parts = name.Split('.');
        if (parts.Length == 2)
        {
            var script = scripts.Values.FirstOrDefault(s => s.GetType().Name == parts[0]);
            var method = script?.GetType().GetMethod(parts[1], Type.EmptyTypes);
            method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
            return method != null;
        }
        var button = All().Where(t => t.gameObject.name == name).Take(1).SelectMany(Below)
            .LastOrDefault(t => t.gameObject.activeInHierarchy && t.GetComponent<Button>() != null)?.GetComponent<Button>();
        button?.onClick.Invoke();
        return button != null;
    }

    IEnumerable<Transform> All() => roots.SelectMany(r => Below(r.transform));

    // The object and all below it, in drawing order: what is drawn later lies on top.
    static IEnumerable<Transform> Below(Transform t) =>
        new[] { t }.Concat(Enumerable.Range(0, t.childCount).SelectMany(i => Below(t.GetChild(i))));

    /// <summary>Each object's state: name, active, and what its components show.</summary>
    public string Show()
    {
        var text = new StringBuilder();
        foreach (var t in All())
        {
            text.Append(t.gameObject.name + (t.gameObject.activeInHierarchy ? "" : " (inactive)"));
            if (t.position != default) text.Append(Invariant($" at ({t.position.x:0.#}, {t.position.y:0.#})"));
            if (t.GetComponent<Text>() is Text label)
                text.Append(Invariant($" text \"{label.text}\" alpha {label.color.a:0.##}"));
            if (t.GetComponent<Image>() is Image image)
                text.Append(Invariant($" image {image.sprite?.name ?? "-"} fill {image.fillAmount:0.###} color {Hex(image.color)}"));
            if (t.GetComponent<CanvasGroup>() is CanvasGroup group) text.Append(Invariant($" panel alpha {group.alpha}"));
            if (t.GetComponent<AudioSource>() is AudioSource sound)
                text.Append(Invariant($" sound {(sound.isPlaying ? "playing" : "stopped")} pitch {sound.pitch:0.##}"));
            if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) text.Append(Invariant($" turning {body.angularVelocity:0} deg/s"));
            text.AppendLine();
        }
        return text.ToString();
    }

    static string Hex(Color32 c) => $"#{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}";
}
