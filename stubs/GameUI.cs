// Stand-in of the game's interface types, not the game: plain objects on the engine stand-in,
// with the member, field and parameter names that the mods bind by name. Methods that a mod
// patches are marked NoInlining so that their patches run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class LocString
{
    public string text;

    public LocString(string text)
    {
        this.text = text;
    }

    public static implicit operator LocString(string text) => new LocString(text);
    public static implicit operator string(LocString locString) => locString?.text;
    public override string ToString() => text;
}

public class KMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// OnSpawn runs here only when Spawn is called; the game's KMonoBehaviour runs its spawn step
    /// itself when Unity starts the component.
    /// </summary>
    internal void Spawn() => OnSpawn();

    protected virtual void OnSpawn()
    {
    }
}

public class LocText : TMPro.TextMeshProUGUI
{
}

public class ToolTip : KMonoBehaviour
{
    public string toolTip = "";
}

public class DragMe : KMonoBehaviour
{
}

public class KButton : KMonoBehaviour
{
    public event Action onClick;

    public void SignalClick() => onClick?.Invoke();
}

public class HierarchyReferences : KMonoBehaviour
{
    public ElementReference[] references = new ElementReference[0];

    public Component GetReference(string name) => references.FirstOrDefault(r => r.Name == name).behaviour;
    public T GetReference<T>(string name) where T : Component => GetReference(name) as T;
}

public struct ElementReference
{
    public string Name;
    public Component behaviour;
}

public static class Util
{
    public static T FindOrAddComponent<T>(this GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();
    public static T FindOrAddComponent<T>(this Component component) where T : Component => component.gameObject.FindOrAddComponent<T>();
    public static RectTransform rectTransform(this GameObject go) => go.GetComponent<RectTransform>();
    public static RectTransform rectTransform(this Component component) => component.gameObject.rectTransform();

    public static GameObject KInstantiateUI(GameObject original, GameObject parent = null, bool force_active = false)
    {
        var copy = ObjectCopier.Copy(original, parent == null ? null : parent.transform);
        if (force_active) copy.SetActive(true);
        return copy;
    }

    public static T KInstantiateUI<T>(GameObject original, GameObject parent = null, bool force_active = false) where T : Component
    {
        return KInstantiateUI(original, parent, force_active).GetComponent<T>();
    }

    public static void KDestroyGameObject(GameObject go) => UnityEngine.Object.Destroy(go);

    /// <summary>The stand-in's way to build a labelled button: a KButton with a LocText child.</summary>
    internal static GameObject NewButton(string name, string text, Transform parent)
    {
        var button = NewChild(name, parent);
        button.AddComponent<KButton>();
        button.AddComponent<Image>();
        button.AddComponent<LayoutElement>();
        NewChild("Text", button.transform).AddComponent<LocText>().text = text;
        return button;
    }

    internal static void DestroyChildren(Transform parent)
    {
        foreach (var child in Enumerable.Range(0, parent.childCount).Select(parent.GetChild).ToList())
            UnityEngine.Object.Destroy(child.gameObject);
    }

    internal static GameObject NewChild(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }
}

public class KScreen : KMonoBehaviour
{
    public void Activate()
    {
        gameObject.SetActive(true);
        OnActivate();
    }

    public void Deactivate()
    {
        OnDeactivate();
        gameObject.SetActive(false);
    }

    protected virtual void OnActivate()
    {
    }

    protected virtual void OnDeactivate()
    {
    }
}

public class KScreenManager
{
    public static KScreenManager Instance;
    public GameObject ScreenCanvas = new GameObject("ScreenCanvas");

    public KScreen StartScreen(GameObject screenPrefab, GameObject parent = null)
    {
        var screen = Util.KInstantiateUI(screenPrefab, parent ?? ScreenCanvas).GetComponent<KScreen>();
        screen.Activate();
        return screen;
    }
}

public class ScreenPrefabs
{
    public static ScreenPrefabs Instance;
    public ConfirmDialogScreen ConfirmDialogScreen = ConfirmDialogScreen.BuildPrefab();
    public OptionsMenuScreen OptionsScreen = OptionsMenuScreen.BuildPrefab();
}

public class Global
{
    public static Global Instance;
    public KMod.Manager modManager = new KMod.Manager();
    public GameObject globalCanvas = new GameObject("GlobalCanvas");
}

public class ConfirmDialogScreen : KScreen
{
    private LocText titleText;
    private LocText popupMessage;
    private GameObject confirmButton;
    private GameObject cancelButton;
    private GameObject configurableButton;

    /// <summary>The dialog prefab: a title, then a column with the message and the buttons.</summary>
    internal static ConfirmDialogScreen BuildPrefab()
    {
        var go = new GameObject("ConfirmDialog");
        go.SetActive(false);
        var screen = go.AddComponent<ConfirmDialogScreen>();
        screen.titleText = Util.NewChild("Title", go.transform).AddComponent<LocText>();
        var content = Util.NewChild("Content", go.transform);
        content.AddComponent<VerticalLayoutGroup>();
        screen.popupMessage = Util.NewChild("Message", content.transform).AddComponent<LocText>();
        var buttons = Util.NewChild("Buttons", content.transform);
        buttons.AddComponent<HorizontalLayoutGroup>();
        screen.confirmButton = Util.NewButton("ConfirmButton", "OK", buttons.transform);
        screen.cancelButton = Util.NewButton("CancelButton", "Cancel", buttons.transform);
        screen.configurableButton = Util.NewButton("ConfigurableButton", "", buttons.transform);
        return screen;
    }

    public void PopupConfirmDialog(string text, Action on_confirm, Action on_cancel, string configurable_text = null, Action on_configurable_clicked = null, string title_text = null, string confirm_text = null, string cancel_text = null, Sprite image_sprite = null, bool activateBlackBackground = true)
    {
        popupMessage.text = text;
        titleText.text = title_text ?? "";
        Hook(confirmButton, confirm_text ?? "OK", on_confirm, true);
        Hook(cancelButton, cancel_text ?? "Cancel", on_cancel, on_cancel != null);
        Hook(configurableButton, configurable_text ?? "", on_configurable_clicked, on_configurable_clicked != null);
    }

    private void Hook(GameObject button, string text, Action action, bool shown)
    {
        button.SetActive(shown);
        button.GetComponentInChildren<LocText>().text = text;
        button.GetComponent<KButton>().onClick += () =>
        {
            action?.Invoke();
            Deactivate();
        };
    }
}

public class OptionsMenuScreen : KScreen
{
    private AudioOptionsScreen audioOptionsScreenPrefab;

    internal static OptionsMenuScreen BuildPrefab()
    {
        var go = new GameObject("OptionsMenu");
        go.SetActive(false);
        var screen = go.AddComponent<OptionsMenuScreen>();
        screen.audioOptionsScreenPrefab = AudioOptionsScreen.BuildPrefab();
        return screen;
    }
}

public class AudioOptionsScreen : KScreen
{
    private GameObject muteOnFocusLostToggle;

    /// <summary>The toggle row: a check box button holding its mark, then the label.</summary>
    internal static AudioOptionsScreen BuildPrefab()
    {
        var go = new GameObject("AudioOptions");
        go.SetActive(false);
        var screen = go.AddComponent<AudioOptionsScreen>();
        var toggle = Util.NewChild("MuteOnFocusLost", go.transform);
        toggle.AddComponent<HorizontalLayoutGroup>();
        var box = Util.NewChild("CheckBox", toggle.transform);
        var mark = Util.NewChild("CheckMark", box.transform).AddComponent<Image>();
        Util.NewChild("Label", toggle.transform).AddComponent<LocText>().text = "Mute when out of focus";
        toggle.AddComponent<HierarchyReferences>().references = new[]
        {
            new ElementReference { Name = "CheckMark", behaviour = mark },
            new ElementReference { Name = "Button", behaviour = box.AddComponent<KButton>() }
        };
        screen.muteOnFocusLostToggle = toggle;
        return screen;
    }
}

public class ModsScreen : KScreen
{
    private Transform entryParent;

    internal static ModsScreen Build(Transform parent)
    {
        var go = Util.NewChild("ModsScreen", parent);
        go.SetActive(false);
        var screen = go.AddComponent<ModsScreen>();
        screen.entryParent = Util.NewChild("EntryParent", go.transform).transform;
        return screen;
    }

    /// <summary>Lists the mods anew, one row each: title, enable toggle, Manage button.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnActivate()
    {
        Util.DestroyChildren(entryParent);
        foreach (var mod in Global.Instance.modManager.mods)
        {
            var row = Util.NewChild("Entry", entryParent);
            row.AddComponent<DragMe>();
            row.AddComponent<HorizontalLayoutGroup>();
            var title = Util.NewChild("Title", row.transform).AddComponent<LocText>();
            title.text = mod.label.title;
            // The enable toggle here is a bare labelled button with no click handler and no
            // HierarchyReferences entry; in the game, the row's toggle switches the mod on and
            // off.
            Util.NewButton("EnabledToggle", "x", row.transform);
            var manage = Util.NewButton("ManageButton", "Manage", row.transform).GetComponent<KButton>();
            row.AddComponent<HierarchyReferences>().references = new[]
            {
                new ElementReference { Name = "Title", behaviour = title },
                new ElementReference { Name = "ManageButton", behaviour = manage }
            };
        }
    }
}
