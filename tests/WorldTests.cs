/*
 * Tests the world map through HostRun scripts. The tests cover reaching a chosen cell in the
 * runner, saving the map, collecting rocket parts on ten cells and flying to the moon, the shape
 * of generated land, which neighbour cells can be chosen, and returning to a visited cell. Travel
 * shortens a trip to choosing a cell, marking its task done and reloading the intro. Cells reads
 * "x-y_THEME" names from the map listing that find prints.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class WorldTests
{
    // Arrival without the runner: the travel task to (x, y) is marked complete and the intro is loaded again.
    static string[] Travel(string x, string y)
    {
        // Marking the task complete stands in for running the distance, so the reload handles the
        // arrival.
        return new[] { "call MapManager.ChooseCell " + x + " " + y, "set WorldManager.worldPlayer.currentTask.complete true", "scene untro", "frames 2" };
    }

    static string[] Cells(string output)
    {
        // Only lines indented by exactly two spaces are matched, which are direct children of the
        // found object. Each match keeps the "x-y_THEME" part before the state in brackets.
        return Regex.Matches(output, "^  (\\d+-\\d+_\\w+) \\(", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
    }

    [Fact]
    public void J25_AChosenCellIsReachedInTheRunnerAndOpensOnTheMapOfAKeptWorld()
    {
        var save = HostRun.NewSaveFolder();
        // The start distance is set to 100 and Random is seeded with 7 before GO. Godmode then
        // carries the runner for 45 seconds so it can reach cell 5-4.
        var output = HostRun.Run(save, "call GameMem.SetOptSaves FIRSTRUN 2", "call IntroMenu.MapButton", "find GameMem/Map",
            "set MapManager.startMeters 100", "call MapManager.ChooseCell 5 4", "call Random.InitState 7", "call IntroMenu.GOButton", "seconds 5", "call KangooControl.SetGodMode 100 false", "seconds 45",
            "print GenLevel.currentTheme", "print StatsManager.statsList.TOTAL_OPENED_MAP_CELLS", "scene untro", "frames 2",
            "print Intro2.currentPoolName", "print WorldManager.worldPlayer.currentCell.coords.y", "find GameMem/Map/5-4_FOREST");
        var again = HostRun.Run(save, "find GameMem/Map");

        Assert.Contains("GenLevel.currentTheme = FOREST", output);
        Assert.Contains("TOTAL_OPENED_MAP_CELLS = 1", output);
        Assert.Contains("Intro2.currentPoolName = FOREST", output);
        Assert.Contains("currentCell.coords.y = 4", output);
        Assert.Contains("lock (inactive)", output);
        // A reloaded save still has 121 cells, and they match the first 121 listed in the first
        // session, in the same order.
        Assert.Equal(121, Cells(again).Length);
        Assert.Equal(Cells(output).Take(121), Cells(again));
    }

    [Fact]
    public void J26_PartsFoundOnTenCellsCompleteTheRocketWhichFliesToTheMoon()
    {
        // Nine cells are visited before the rocket panel is first opened and the tenth after, so
        // the same flag reads False and then True.
        var cells = new[] { "4 5", "5 4", "6 4", "6 5", "6 6", "5 6", "4 6", "3 5", "4 4", "4 3" }.Select(c => c.Split(' ')).ToArray();
        const string start = "print RocketManager.rocketPanel.children.1.children.0.gameObject.components.1.interactable";
        // GetPartSprite for ENGINE_2 is checked on its own; its name comes back as
        // rocket_ENGINE_2.
        var commands = new[] { "call GameMem.SetOptSaves FIRSTRUN 2", "call RocketManager.GetPartSprite ENGINE_2" }.Concat(cells.Take(9).SelectMany(c => Travel(c[0], c[1])))
            .Concat(new[] { "call IntroMenu.RocketButton", "seconds 6", start, "call IntroMenu.HomeButton", "print TouchCameraController.enabled" })
            .Concat(Travel(cells[9][0], cells[9][1]))
            .Concat(new[] { "call IntroMenu.RocketButton", "seconds 7", "print RocketManager.rocketParts.Count", start,
                "call IntroMenu.StartRocketButton", "seconds 2", "print WorldManager.currentWorldName", "print Intro2.currentPoolName" });
        var output = HostRun.Run(HostRun.NewSaveFolder(), commands.ToArray());

        Assert.Contains("GetPartSprite -> rocket_ENGINE_2 (Sprite)", output);
        Assert.Contains("interactable = False", output);
        Assert.Contains("TouchCameraController.enabled = False", output);
        Assert.Contains("rocketParts.Count = 10", output);
        Assert.Contains("interactable = True", output);
        Assert.Contains("currentWorldName = map_01", output);
        Assert.Contains("Intro2.currentPoolName = MOON", output);
    }

    [Fact]
    public void GeneratedLandFillsTheLandValueInsideAWaterBorder()
    {
        var cells = Cells(HostRun.Run(HostRun.NewSaveFolder(), "find GameMem/Map"));

        // 50 land cells out of the 121.
        Assert.Equal(50, cells.Count(c => !c.EndsWith("_WATER")));
        // Any cell with x or y equal to 0 or 10 must be water.
        Assert.All(cells.Where(c => Regex.IsMatch(c, "^(0|10)-|-(0|10)_")), c => Assert.EndsWith("_WATER", c));
    }

    [Fact]
    public void OnlyAnotherCellNextToThePlayerInTheOddRowLayoutCanBeChosen()
    {
        const string target = "print WorldManager.worldPlayer.currentTask.targetCell.coords.x";
        // Four choices are printed in order, and only 6 4 produces a task.
        var output = HostRun.Run(HostRun.NewSaveFolder(), "call MapManager.ChooseCell 5 5", target, "call MapManager.ChooseCell 4 4", target,
            "call MapManager.ChooseCell 7 5", target, "call MapManager.ChooseCell 6 4", target);

        Assert.Equal(3, Regex.Matches(output, "currentTask is null").Count);
        Assert.Contains("targetCell.coords.x = 6", output);
    }

    [Fact]
    public void AnUnfinishedTaskKeepsThePlayerAndAReturnFindsNothingNew()
    {
        // The first task is left unfinished and the scene reloads; the player must still be on x
        // 5. Travel to 4 5 and back to 5 5 follows.
        var output = HostRun.Run(HostRun.NewSaveFolder(), new[] { "call MapManager.ChooseCell 4 5", "print WorldManager.worldPlayer.currentTask.meters",
            "scene untro", "frames 2", "print WorldManager.worldPlayer.currentCell.coords.x" }
            .Concat(Travel("4", "5")).Concat(new[] { "print WorldManager.worldPlayer.mainMapObjects.Count" })
            .Concat(Travel("5", "5")).Concat(new[] { "print WorldManager.worldPlayer.currentTask.meters", "print WorldManager.worldPlayer.currentCell.coords.x",
            "print WorldManager.worldPlayer.mainMapObjects.Count" }).ToArray());

        // A trip of 500 meters, then 700 meters for the later task.
        Assert.Equal(new[] { "500", "700" }, Regex.Matches(output, "meters = (\\d+)").Select(m => m.Groups[1].Value));
        Assert.Equal(new[] { "5", "5" }, Regex.Matches(output, "coords.x = (\\d+)").Select(m => m.Groups[1].Value));
        // The count stays at 1 after going back to 5 5.
        Assert.Equal(new[] { "1", "1" }, Regex.Matches(output, "Count = (\\d+)").Select(m => m.Groups[1].Value));
    }
}
