// The scenes this program has, each built in code from the game's own classes.
using System.Collections.Generic;
using System.Linq;
using UI.StageSelect;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Stage02 to Stage06 share Inn.Describe; only the stage select and Stage07 have their own
    /// describer.
    /// </summary>
    public static void Register()
    {
        Host.Scene("StageSelect", StageSelect, DescribeStageSelect);
        Host.Scene("Stage02", Stage02Scene.Build, Inn.Describe);
        Host.Scene("Stage03", Stage03Scene.Build, Inn.Describe);
        Host.Scene("Stage04", Stage04Scene.Build, Inn.Describe);
        Host.Scene("Stage05", Stage05Scene.Build, Inn.Describe);
        Host.Scene("Stage06", Stage06Scene.Build, Inn.Describe);
        Host.Scene("Stage07", Stage07Scene.Build, Stage07Scene.Describe);
    }

    // The stage select: seven stage buttons with their ruby labels and clear frames, and Home.
    private static void StageSelect()
    {
        GameObject root = Host.Make("StageSelect");
        UIStageSelect select = root.AddComponent<UIStageSelect>();
        UIStageSelect.Project project = Host.Field<UIStageSelect.Project>(select, "selectobjs");
        for (int i = 1; i <= 7; i++)
        {
            // Copy the counter: the lambdas share one i, so capturing it directly would make every
            // button pass 8 once the loop has ended.
            int stage = i;
            GameObject button = Host.Button("stage_" + i, root, () => select.OnStage(stage));
            // buttons, labels and isclears are filled in the same order, so entry k-1 of each list
            // belongs to stage k.
            project.buttons.Add(button.AddComponent<UI2DSprite>());
            Host.Make("title_" + i, button).AddComponent<UI2DSprite>();
            UILabel label = Host.Make("ruby_" + i, root).AddComponent<UILabel>();
            label.text = "ステージ" + i;
            project.labels.Add(label);
            project.isclears.Add(Host.Make("cleared_" + i, root, false));
        }
        Host.Button("home", root, select.OnHome);
        Host.Make("ad", root).AddComponent<AdInterstitial>();
    }

    private static IEnumerable<string> DescribeStageSelect()
    {
        // A stage counts as locked when its button can't be tapped; the last entry lists
        // everything that can be tapped.
        return Enumerable.Range(1, 7).Select(i => "stage " + i + ": " + Host.Get("ruby_" + i).GetComponent<UILabel>().text
            + (Host.Tappable(Host.Get("stage_" + i)) ? "" : " (locked)")
            + (Host.Get("cleared_" + i).activeSelf ? " [cleared]" : "")).Append(Host.CanTap(o => true));
    }
}
