/*
 * Each test runs the built example as its own dotnet process, with a fresh temporary folder as
 * working directory, so the relative config path BepInEx/config/modder.deltt.cfg is private to
 * that run. The test optionally seeds that file, writes its commands to standard input and
 * compares the whole standard output with strings built from Loaded and Popup. Run leaves the
 * folder in _dir, so a test can read the config the plug-in wrote, but only until the next Run
 * call replaces it.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class PluginTests
{
    private const string Loaded = "[Info: DelTT] DelTT 1.0.0 loaded.\n";
    /// <summary>
    /// Puts Wood x20 in player slot 0,0, opens the inventory and points at 50,50, which with
    /// 100-unit cells from origin 0,0 falls in slot 0,0.
    /// </summary>
    private const string OpenOverWood = "item player 0 0 Wood 20\nopen\npointer 50 50\n";
    private string _dir;

    private static string Popup(string name) =>
        $"Popup: Delete item\nDo you really want to permanently delete <color=orange>{name}</color>?\n\n" +
        "Further items will be deleted without asking until you close the inventory.\n";

    /// <summary>
    /// Runs the built example in a fresh directory, with the cfg lines given (or no cfg file), on
    /// that input, and returns what it prints.
    /// </summary>
    private string Run(string cfg, string input)
    {
        _dir = Directory.CreateTempSubdirectory().FullName;
        if (cfg != null)
        {
            Directory.CreateDirectory(Path.Combine(_dir, "BepInEx", "config"));
            // Only a [General] section holding the given lines is written; keys that are left out
            // are appended by Bind with their defaults.
            File.WriteAllText(Path.Combine(_dir, "BepInEx", "config", "modder.deltt.cfg"), $"[General]\n{cfg}\n");
        }
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            WorkingDirectory = _dir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        using var process = Process.Start(start);
        process.StandardInput.Write(input);
        // Closing input ends the example's read loop, which destroys the plug-in and exits;
        // without it ReadToEnd would wait forever.
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    [Fact]
    public void LoadWritesTheSettingsAndLogsAndUnloadClosesThePopup()
    {
        // The popup is still open when input ends, so "Popup closed" comes from unloading the
        // plug-in after the last command.
        Assert.Equal(Loaded + Popup("Wood x20") + "Popup closed\n", Run(null, OpenOverWood + "key Delete\n"));
        string cfg = File.ReadAllText(Path.Combine(_dir, "BepInEx", "config", "modder.deltt.cfg"));
        Assert.Contains("[General]\n## Key that deletes the hovered item in the open inventory or chest.\nDeleteKey = Delete\n", cfg);
        Assert.Contains("## Show a confirmation popup on the first delete after opening the inventory or a chest.\nConfirmFirstDelete = true\n", cfg);
        Assert.Contains("## Language of the popup and messages. Auto = Slovak when the game is in Slovak, otherwise English.\nLanguage = Auto\n", cfg);
    }

    [Fact]
    public void EditedSettingsAreRead()
    {
        // The first Delete does nothing because the key is now Backspace; Backspace then deletes
        // at once because confirmation is off, so no popup is printed.
        string output = Run("DeleteKey = Backspace\nConfirmFirstDelete = false", OpenOverWood + "key Delete\nlist\nkey Backspace\nlist\n");
        Assert.Equal(Loaded + "player 0,0 Wood x20\nTopLeft: Deleted: Wood x20\n", output);
    }

    [Fact]
    public void FirstDeleteOfEachOpeningAsks()
    {
        // Trace: the first Delete asks and list still shows both items; yes deletes Wood; Stone
        // then goes without asking; close and open reset this, so Iron asks again and, with a
        // stack of 1, is named without a count.
        string input = OpenOverWood + "item player 1 0 Stone 5\nkey Delete\nlist\nyes\npointer 150 50\nkey Delete\n" +
            "close\nitem player 2 0 Iron\nopen\npointer 250 50\nkey Delete\n";
        Assert.Equal(Loaded + Popup("Wood x20") + "player 0,0 Wood x20\nplayer 1,0 Stone x5\nPopup closed\n" +
            "TopLeft: Deleted: Wood x20\nTopLeft: Deleted: Stone x5\n" + Popup("Iron") + "Popup closed\n", Run(null, input));
    }

    [Fact]
    public void NoEscapeAndClosingKeepTheItem()
    {
        // No, Escape and closing the inventory each dismiss the popup and keep the item; the last
        // yes finds no popup, so the example rejects it.
        string input = OpenOverWood + "key Delete\nno\nkey Delete\nkey Escape\nkey Delete\nclose\nyes\nlist\n";
        Assert.Equal(Loaded + Popup("Wood x20") + "Popup closed\n" + Popup("Wood x20") + "Popup closed\n" +
            Popup("Wood x20") + "Popup closed\nUnknown command or bad argument: yes\nplayer 0,0 Wood x20\n", Run(null, input));
    }

    [Fact]
    public void WithoutConfirmationDeletesAtOnceFromEitherGrid()
    {
        // The first Delete points at chest slot 0,0 while only the player grid is open, so nothing
        // happens; the equipped Sword is unequipped before its deletion; reopening with the chest
        // lets Stone go.
        string input = "item player 0 0 Sword\nequip 0 0\nitem chest 0 0 Stone 5\nopen\npointer 50 550\nkey Delete\n" +
            "pointer 50 50\nkey Delete\nclose\nopen chest\npointer 50 550\nkey Delete\nlist\n";
        Assert.Equal(Loaded + "Unequipped: Sword\nTopLeft: Deleted: Sword\nTopLeft: Deleted: Stone x5\n",
            Run("ConfirmFirstDelete = false", input));
        // With popups unavailable the item is deleted without asking even though confirmation is
        // on.
        Assert.Equal(Loaded + "TopLeft: Deleted: Wood x20\n", Run(null, "set popups off\n" + OpenOverWood + "key Delete\n"));
    }

    [Fact]
    public void KeyIsBlockedWhileInputBelongsElsewhere()
    {
        // Each blocking state is switched on for one Delete and off again; only the final Delete,
        // with all of them cleared, asks.
        string input = OpenOverWood + "set chat on\nkey Delete\nset chat off\nset console on\nkey Delete\nset console off\n" +
            "set field on\nkey Delete\nset field off\ndrag 0 0\nkey Delete\ndrop\nset split on\nkey Delete\nset split off\n" +
            "list\nkey Delete\n";
        Assert.Equal(Loaded + "player 0,0 Wood x20\n" + Popup("Wood x20") + "Popup closed\n", Run(null, input));
    }

    [Fact]
    public void TextsFollowTheSettingAndTheGameLanguage()
    {
        // The word command makes $item_wood localize to Drevo, so the item name follows the game
        // language while the popup and message texts follow the Language setting.
        string input = "word item_wood Drevo\nitem player 0 0 $item_wood 20\nopen\npointer 50 50\nkey Delete\nyes\n";
        string auto = Run(null, "language Slovak\n" + input);
        Assert.Contains("Popup: Vymazať predmet\n", auto);
        Assert.Contains("TopLeft: Vymazané: Drevo x20\n", auto);
        string english = Run("Language = English", "language Slovak\n" + input);
        Assert.Contains("Popup: Delete item\n", english);
        Assert.Contains("TopLeft: Deleted: Drevo x20\n", english);
        Assert.Contains("Popup: Vymazať predmet\n", Run("Language = Slovak", input));
    }

    [Fact]
    public void NothingUnderThePointerOrClosedInventoryDeletesNothing()
    {
        // Nothing is deleted: first the inventory is closed, then 150,50 is an empty slot, 50,450
        // is player row 4 and 900,50 is column 9, both empty.
        string input = "item player 0 0 Wood 20\nkey Delete\nopen\npointer 150 50\nkey Delete\npointer 50 450\nkey Delete\n" +
            "pointer 900 50\nkey Delete\nlist\n";
        Assert.Equal(Loaded + "player 0,0 Wood x20\n", Run("ConfirmFirstDelete = false", input));
    }
}
