// Host standing in for Unity's part: the build list of scenes and the Menu scene (0).
using UnityEngine;
using UnityEngine.UI;

static class Scenes
{
    public static readonly string[] Names = { "Menu", "Tutorial", "Level1", "Level2", "Level3" };

    /// <summary>The build list: 0 Menu, 1 tutorial, 2 level 1, 3 level 2, 4 level 3.</summary>
    public static void Register()
    {
        StandIn.RegisterScene(0, Names[0], Menu);
        StandIn.RegisterScene(1, Names[1], TutorialScene.Build);
        StandIn.RegisterScene(2, Names[2], Level1Scene.Build);
        StandIn.RegisterScene(3, Names[3], Level2Scene.Build);
        StandIn.RegisterScene(4, Names[4], Level3Scene.Build);
    }

    /// <summary>Menu: GameManager, camera, UI with UIManager and its fade images, Menu with the start button, Opening.</summary>
    public static void Menu()
    {
        Common.Ui.Clear();
        Common.Obj("GameManager").AddComponent<GameManager>();
        var cam = Common.Obj("Main Camera", null, new Vector3(0, 0, -3));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var ui = Common.MakeCanvas("MenuUI", out Image black, out Image white);
        Common.Add<UIManager>(ui, ("imgFadeBlack", black), ("imgFadeWhite", white), ("mainCanvas", ui.GetComponent<Canvas>()));
        var menu = Common.Obj("Menu").AddComponent<Menu>();
        var start = Common.UiObj("StartButton", ui.transform, new Vector2(Screen.width / 2f, Screen.height / 3f), new Vector2(400, 120));
        Common.Img(start, Color.white);
        Common.Btn(start, menu.LoadLevel);
        start.transform.SetSiblingIndex(0);
        Common.Obj("Opening").AddComponent<Opening>();
        Common.Obj("BGM").AddComponent<AudioSource>().clip = Common.Sound("MenuTheme", 60f);
    }
}
