/*
 * Exercises the helper library the mods share: hashed per-key files for serialized objects, the
 * confirm dialog, panels, images and buttons, the root-folder walk, grid floor checks, modifier
 * keys, access to private members by name, the coloured logger and the log written when a building
 * is picked. Each test starts from the base class's reset, so favourites are cleared and no keys
 * are held. ConsoleOf captures what a call prints by swapping Console.Out for a StringWriter. Most
 * tests call the helpers directly on plain objects, and only the last one plays game actions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using LorriTia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Logger = LorriTia.Logger;

public class HelperTests : GameTest
{
    /// <summary>
    /// Restoring the old writer in finally matters because an exception from the action would
    /// otherwise leave Console.Out pointing at this writer for every later test in the run.
    /// </summary>
    private static string ConsoleOf(Action action)
    {
        var writer = new StringWriter();
        var old = Console.Out;
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(old); }
        return writer.ToString();
    }

    /// <summary>
    /// Public fields give the serializer something to write and read back. Box is the unrelated
    /// type used to make a read fail and the target for the private-member helpers.
    /// </summary>
    private class Record
    {
        public string Name;
        public int Count;
    }

    private class Box
    {
        /// <summary>
        /// Starting at 1 means a single Bump must leave exactly 2, which is what the reflection
        /// test checks.
        /// </summary>
        private int _count = 1;
        private int Size { get; set; }
        private void Bump() => _count++;
        private int Twice(int value) => 2 * value;
    }

    [Fact]
    public void SerializeManagerKeepsOneFilePerKeyAndReadsThemBackOldestFirst()
    {
        var root = Path.Combine(Path.GetTempPath(), "records-" + Guid.NewGuid().ToString("N"));
        SerializeManager.Initialize(root);
        SerializeManager.Serialize(new Record { Name = "a", Count = 1 }, "records", "key-a");
        // The pause spaces the two writes apart in time, so the expected order, a before b,
        // follows from which file was written first.
        Thread.Sleep(50);
        SerializeManager.Serialize(new Record { Name = "b", Count = 2 }, "records", "key-b");
        var records = SerializeManager.DeserializeAll("records", () => new Record()).Cast<Record>().ToList();
        Assert.Equal(new[] { "a:1", "b:2" }, records.Select(r => $"{r.Name}:{r.Count}"));

        // Writing again under key-a replaces that key's file instead of adding one, so the folder
        // still holds exactly the two hashed names, and reading the file gives back a2.
        SerializeManager.Serialize(new Record { Name = "a2", Count = 3 }, "records", "key-a");
        var files = Directory.GetFiles(Path.Combine(root, "records")).Select(Path.GetFileName).OrderBy(f => f);
        Assert.Equal(new[] { SerializeManager.Sha256("key-a"), SerializeManager.Sha256("key-b") }.OrderBy(f => f), files);
        Assert.Matches("^[0-9a-f]{64}$", SerializeManager.Sha256("key-a"));
        Assert.Equal("a2", ((Record) SerializeManager.Deserialize(new Record(), Path.Combine(root, "records", SerializeManager.Sha256("key-a")))).Name);

        var path = Path.Combine(root, "records", SerializeManager.Sha256("key-b"));
        Assert.Equal(2, ((Record) SerializeManager.Deserialize(new Record(), path)).Count);
        // Reading a Record's file into a Box does not throw; the failure only shows as the message
        // printed to the console.
        Assert.Contains("Failed to deserialize!", ConsoleOf(() => SerializeManager.Deserialize(new Box(), path)));

        // DeleteAll empties the folder but leaves it in place, so GetFiles still succeeds. A
        // category that was never written reads back as an empty sequence, not an error.
        SerializeManager.DeleteAll("records");
        Assert.Empty(Directory.GetFiles(Path.Combine(root, "records")));
        Assert.Empty(SerializeManager.DeserializeAll("missing", () => new Record()));
    }

    [Fact]
    public void ShowDialogOpensTheConfirmDialogOnTheGlobalCanvas()
    {
        // The dialog is expected on the global canvas with a single button, labelled Done, and
        // with the cancel and configurable buttons hidden. Clicking Done deactivates the screen.
        var screen = Tools.ShowDialog("Title", "Text");
        Assert.Same(Global.Instance.globalCanvas.transform, screen.transform.parent);
        Assert.Equal("Title", screen.GetFieldValue<LocText>("titleText").text);
        Assert.Equal("Text", screen.GetFieldValue<LocText>("popupMessage").text);
        var done = screen.GetFieldValue<GameObject>("confirmButton");
        Assert.Equal("Done", done.GetComponentInChildren<LocText>().text);
        Assert.False(screen.GetFieldValue<GameObject>("cancelButton").activeSelf);
        Assert.False(screen.GetFieldValue<GameObject>("configurableButton").activeSelf);
        done.GetComponent<KButton>().SignalClick();
        Assert.False(screen.gameObject.activeSelf);

        // The result of this overload is not kept, so the newest child of the canvas is taken as
        // the dialog it added.
        Tools.ShowDialog((LocString) "Other", (LocString) "Words");
        var last = Global.Instance.globalCanvas.transform.GetChild(Global.Instance.globalCanvas.transform.childCount - 1);
        Assert.Equal("Other", last.GetComponent<ConfirmDialogScreen>().GetFieldValue<LocText>("titleText").text);
    }

    [Fact]
    public void PanelsTakeTheUILayerOrTheirParentsAndTheirLayout()
    {
        // With no parent, a panel gets the UI layer, a transparent colour and a horizontal layout.
        var alone = Tools.CreatePanel("Alone");
        Assert.Equal(LayerMask.NameToLayer("UI"), alone.layer);
        Assert.Null(alone.transform.parent);
        Assert.Equal(Tools.TransparentColor, alone.GetComponent<Image>().color);
        Assert.NotNull(alone.GetComponent<HorizontalLayoutGroup>());

        var parent = new GameObject("Parent") { layer = 7 };
        // Given a parent, the panel copies the parent's layer, 7 here, rather than taking UI. The
        // padding argument, 4, shows up as the vertical group's top padding.
        var column = Tools.CreatePanel(parent, "Column", UIElementPanelType.VerticalGroup, 4);
        Assert.Equal(7, column.layer);
        Assert.Same(parent.transform, column.transform.parent);
        Assert.Equal(Tools.DefaultBlueColor, column.GetComponent<Image>().color);
        Assert.Equal(4, column.GetComponent<VerticalLayoutGroup>().padding.top);
        // SingleElement adds no layout group at all. A null Transform parent throws instead of
        // falling back to the parentless form.
        Assert.Null(Tools.CreatePanel(parent.transform, "Single", Color.white, UIElementPanelType.SingleElement).GetComponent<HorizontalOrVerticalLayoutGroup>());
        Assert.Throws<NullReferenceException>(() => Tools.CreatePanel((Transform) null, "None", Color.white));
    }

    [Fact]
    public void ImagesAndButtonsAreMadeFromTheGamesParts()
    {
        var parent = new GameObject("Parent");
        // A null sprite still gives an image, tinted the default purple.
        Assert.Equal(Tools.DefaultPurpleColor, Tools.CreateImage(parent, null, "Missing").color);
        var sprite = new Sprite("Icon", 8, 8);
        Assert.Same(sprite, Tools.CreateImage(parent, sprite, "Icon").sprite);

        // Building the same button twice on one parent checks that a second call with the same
        // name is set up just as fully as the first.
        for (var i = 0; i < 2; i++)
        {
            var button = Tools.CreateButton(parent, "Go", "Go!", 40, 20);
            Assert.Same(parent.transform, button.transform.parent);
            Assert.Equal("Go!", button.transform.GetChild(0).GetComponent<LocText>().text);
            Assert.Equal(40, button.GetComponent<LayoutElement>().preferredWidth);
            Assert.Equal(20, button.rectTransform().sizeDelta.y);
        }
    }

    [Fact]
    public void RootPathWalksUpToTheNamedFolder()
    {
        var root = Path.Combine(Path.GetTempPath(), "root-" + Guid.NewGuid().ToString("N"));
        var deep = Directory.CreateDirectory(Path.Combine(root, "mods", "a", "b")).FullName;

        // The name has to match exactly: "Mods" finds nothing from a folder under "mods". A path
        // that does not exist and an empty path also give "", not an error.
        Assert.Equal(Path.Combine(root, "mods"), Tools.GetRootPath(deep, "mods"));
        Assert.Equal("", Tools.GetRootPath(deep, "Mods"));
        Assert.Equal("", Tools.GetRootPath(Path.Combine(root, "none"), "mods"));
        Assert.Equal("", Tools.GetRootPath("", "mods"));
    }

    [Fact]
    public void FloorBelowNeedsAValidSolidCellUnder()
    {
        // On this 3 by 3 grid, cells 1 and 7 are made solid. The asserts expect cell 4 to rest on
        // solid cell 1 and cell 5 on open cell 2. Cell 1, on the bottom row, and cell 10, past the
        // grid's nine cells, have no valid cell under them.
        Grid.Initialize(3, 3);
        Grid.SetSolid(1, true);
        Grid.SetSolid(7, true);
        Assert.True(Tools.HaveFloorBelow(4));
        Assert.False(Tools.HaveFloorBelow(5));
        Assert.False(Tools.HaveFloorBelow(1));
        Assert.False(Tools.HaveFloorBelow(10));

        // A position is judged by the cell under it: (1.5, 3.5) is expected to have solid cell 7
        // beneath it, while (2.5, 1.5) has an open cell.
        var above = new GameObject("Above");
        above.transform.position = new Vector3(1.5f, 3.5f);
        Assert.True(Tools.HaveFloorBelow(above));
        above.transform.position = new Vector3(2.5f, 1.5f);
        Assert.False(Tools.HaveFloorBelow(above));
    }

    [Fact]
    public void ModifierKeysCountEitherSideAndCommandAsCtrl()
    {
        Assert.False(Tools.ShiftPressed() || Tools.CtrlPressed() || Tools.AltPressed());
        // Holding only the right-hand keys turns all three checks true, and the Command key counts
        // as Ctrl.
        Input.Held.UnionWith(new[] { KeyCode.RightShift, KeyCode.RightCommand, KeyCode.RightAlt });
        Assert.True(Tools.ShiftPressed() && Tools.CtrlPressed() && Tools.AltPressed());
    }

    [Fact]
    public void PrivateMembersAreReachedByName()
    {
        // Each helper reaches Box's private members by name: Bump takes _count from 1 to 2, and
        // Twice(4) returns 8. The setters then write 5 and 3, which the getters read back.
        var box = new Box();
        box.InvokePrivateMethod("Bump");
        Assert.Equal(2, box.GetFieldValue<int>("_count"));
        Assert.Equal(8, box.InvokePrivateMethod<int>("Twice", 4));
        box.SetFieldValue("_count", 5);
        box.SetPropertyValue("Size", 3);
        Assert.Equal(5, box.GetFieldValue<int>("_count"));
        Assert.Equal(3, box.GetPropertyValue<int>("Size"));
    }

    [Fact]
    public void LoggerColoursEachKindAndIsSilentWhileTheConsoleIsOff()
    {
        var panel = Tools.CreatePanel("Tree");
        Tools.CreatePanel(panel, "Leaf", Color.white);
        var printed = ConsoleOf(() =>
        {
            Logger.Print("print");
            Logger.Header("header");
            Logger.Start("start");
            Logger.PrintAction("action");
            Logger.Print(new InvalidOperationException("boom"));
            Logger.PrintError("error", "trace");
            panel.GetComponent<Image>().PrintChildren();
            panel.GetComponent<HorizontalLayoutGroup>().Print();
        }).Split('\n');
        // Only the plain print is checked whole: the mod's name in brackets, the text, and the
        // escape at the end. The other kinds are checked by their opening escape and their text.
        Assert.Contains("\x1b[48;5;23m  [Favorite Resources]: print \x1b[48;5;0m", printed);
        Assert.Contains(printed, l => l.StartsWith("\x1b[48;5;24m") && l.Contains("header"));
        Assert.Contains(printed, l => l.StartsWith("\x1b[48;5;21m") && l.Contains("start"));
        Assert.Contains(printed, l => l.StartsWith("\x1b[48;5;3m") && l.Contains("action"));
        Assert.Contains(printed, l => l.StartsWith("\x1b[48;5;1m") && l.Contains("boom"));
        Assert.Contains(printed, l => l.StartsWith("\x1b[48;5;1m") && l.Contains("error"));
        // PrintChildren lists the panel by name, then its components after a dash, then child
        // objects, each at a deeper indent.
        Assert.Contains(printed, l => l.Contains(": Tree "));
        Assert.Contains(printed, l => l.Contains(":   - Image "));
        Assert.Contains(printed, l => l.Contains(":   Leaf "));
        Assert.Contains(printed, l => l.Contains("childAlignment UpperLeft childControlHeight False"));

        // With ConsoleEnabled off, even a header prints nothing. The finally block turns it back
        // on so a failing assert cannot silence later tests.
        ModInfo.Settings.ConsoleEnabled = false;
        try { Assert.Equal("", ConsoleOf(() => Logger.Header("quiet"))); }
        finally { ModInfo.Settings.ConsoleEnabled = true; }
    }

    /// <summary>
    /// These flags find static non-public methods, so the library's internal extension classes can
    /// be reached by reflection.
    /// </summary>
    private const BindingFlags Internal = BindingFlags.Static | BindingFlags.NonPublic;

    [Fact]
    public void InternalHelpersReadReferencesFittersAndSizes()
    {
        var go = new GameObject("Row");
        var button = go.AddComponent<KButton>();
        var refs = go.AddComponent<HierarchyReferences>();
        refs.references = new[] { new ElementReference { Name = "Button", behaviour = button } };
        var library = typeof(Logger).Assembly;
        // Has needs both the name and the type to match: the button under "Button" is found, a
        // LocText under that name is not, and an unknown name is not.
        bool Has<T>(string name) => (bool) library.GetType("LorriTia.HierarchyReferences_Extensions").GetMethod("Has", Internal).MakeGenericMethod(typeof(T)).Invoke(null, new object[] { refs, name });
        Assert.True(Has<KButton>("Button"));
        Assert.False(Has<LocText>("Button"));
        Assert.False(Has<KButton>("Other"));

        var fitter = go.AddComponent<ContentSizeFitter>();
        fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        var print = library.GetType("LorriTia.ContentSizeFitter_Extensions").GetMethod("Print", Internal);
        // Print writes both fit modes, including the horizontal one, which was never set and
        // prints as Unconstrained.
        Assert.Contains("verticalFit PreferredSize horizontalFit Unconstrained", ConsoleOf(() => print.Invoke(null, new object[] { fitter })));

        // The width and the height set the two halves of sizeDelta separately, giving (50, 30).
        go.transform.ChangeWidth(50);
        go.transform.ChangeHeight(30);
        Assert.Equal(new Vector2(50, 30), go.rectTransform().sizeDelta);
    }

    [Fact]
    public void PickingABuildingIsLoggedAndGoesOn()
    {
        // The hook logs both the building with its state and the tool choice, and the tool still
        // ends up holding the ladder.
        var printed = ConsoleOf(() => Play("load", "build Ladder Materials"));

        Assert.Contains("Building: Ladder state: Materials", printed);
        Assert.Contains("Build tool: Ladder (Materials)", printed);
        Assert.Equal("Ladder", PrebuildTool.Instance.CurrentDef.Name);
    }
}
