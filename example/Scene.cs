// The engine's part of the game: builds the scene (the objects and references a Unity scene would hold),
// runs its frames, and turns typed commands into the player's presses. The example and the tests use it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using CompleteProject;

public class Scene
{
    public Generator generator;
    public Core core;
    Dictionary<string, FigureGroup> slots = new Dictionary<string, FigureGroup>();
    Dictionary<string, Animator> panels = new Dictionary<string, Animator>();
    Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();
    Dictionary<string, GameObject> buttonPanels = new Dictionary<string, GameObject>();

    static T Add<T>(string _name) where T : Component, new()
    {
        return new GameObject(_name).AddComponent<T>();
    }

    static Sprite[] Sprites(string _suffix)
    {
        return Enum.GetNames(typeof(Enums.ColorNode)).Select(c => new Sprite { name = c + _suffix }).ToArray();
    }

    T Panel<T>(string _name, bool _active) where T : MonoBehaviour, new()
    {
        T panel = Add<T>(_name);
        Animator anim = panel.gameObject.AddComponent<Animator>();
        anim.clipEndEvents["hide"] = "HideAnimationFinish";
        typeof(T).GetField("anim_top_panel").SetValue(panel, anim);
        panel.gameObject.SetActive(_active);
        panels[_name] = anim;
        return panel;
    }

    void Button(string _name, GameObject _panel, params (Component receiver, string method, string parametr)[] _sends)
    {
        GameObject button = new GameObject(_name);
        foreach (var send in _sends)
        {
            GUIButtonClick click = button.AddComponent<GUIButtonClick>();
            click.ResiverObject = send.receiver.gameObject;
            click.MethodName = send.method;
            click.Parametr = send.parametr;
        }
        buttons[_name] = button;
        buttonPanels[_name] = _panel;
    }

    public static Scene Build()
    {
        Scene s = new Scene();

        GraphicsResources graphics = Add<GraphicsResources>("GraphicsResources");
        graphics.sprites = Sprites("");
        graphics.small_sprites = Sprites("_small");

        GameObject node = new GameObject("Node");
        node.AddComponent<SpriteRenderer>();
        node.AddComponent<Node>();
        ShadowNode shadow = node.AddComponent<ShadowNode>();
        foreach (FieldInfo f in typeof(ShadowNode).GetFields().Where(f => f.FieldType == typeof(SpriteRenderer)))
            f.SetValue(shadow, node.AddComponent<SpriteRenderer>());
        node.AddComponent<AnimationNodeExplosion>();

        GameObject wallExplosion = new GameObject("WallExplosion");
        GameObject scoreText = new GameObject("ScoreText");
        scoreText.AddComponent<MeshRenderer>();
        scoreText.AddComponent<TextMesh>();
        scoreText.AddComponent<ScoreTxtMeshAnimation>();
        scoreText.AddComponent<SortLayerText>();

        s.generator = Add<Generator>("Generator");
        s.generator.node_instance = node;
        s.generator.effect_wall_expl = wallExplosion;
        s.generator.scoreTextMeshObject = scoreText;
        string[] slotNames = { "left", "bottom", "right" };
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = new GameObject("figure_group_" + slotNames[i]);
            slot.transform.position = new Vector3(-1.5f + i * 1.5f, -3.6f, 0);
            slot.AddComponent<BoxCollider2D>();
            s.slots[slotNames[i]] = slot.AddComponent<FigureGroup>();
        }
        s.generator.figure_group_left = s.slots["left"];
        s.generator.figure_group_bottom = s.slots["bottom"];
        s.generator.figure_group_right = s.slots["right"];

        Add<SaveManager>("SaveManager");
        SoundController sound = Add<SoundController>("SoundController");
        sound.source = sound.gameObject.AddComponent<AudioSource>();
        foreach (FieldInfo f in typeof(SoundController).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(sound, new AudioClip { name = f.Name.Replace("_clip", "") });
        GoogleAdMobManager ads = Add<GoogleAdMobManager>("GoogleAdMobManager");
        Purchaser purchaser = Add<Purchaser>("Purchaser");
        Camera.main = Add<Camera>("Main Camera");

        s.core = Add<Core>("Core");
        s.core.score_txt = Add<TextMesh>("score_txt");
        s.core.best_score_txt = Add<TextMesh>("best_score_txt");
        s.core.rotation_txt = Add<TextMesh>("rotation_txt");

        Menu_Panel menu = s.core.menu_panel = s.Panel<Menu_Panel>("menu", true);
        menu.anim_buttons = Add<Animator>("menu_buttons");
        menu.uswb = Add<UpdateSoundSwitchButton>("sound_switch");
        menu.uswb.spr = menu.uswb.gameObject.AddComponent<SpriteRenderer>();
        menu.uswb.SoundON = new Sprite { name = "sound_on" };
        menu.uswb.SoundOFF = new Sprite { name = "sound_off" };
        Play_Panel play = s.core.play_panel = s.Panel<Play_Panel>("play", true);
        play.anim_buttons = Add<Animator>("play_buttons");
        play.alpha_effect = Add<ArrowAlphaEffect>("arrow");
        play.alpha_effect_exit = Add<ArrowAlphaEffect>("arrow_exit");
        foreach (ArrowAlphaEffect arrow in new[] { play.alpha_effect, play.alpha_effect_exit })
        {
            arrow.gameObject.AddComponent<SpriteRenderer>();
            arrow.gameObject.SetActive(false);
        }
        GameOver_Panel gameover = s.core.gameover_panel = s.Panel<GameOver_Panel>("gameover", false);
        Rotation_Panel rotation = s.core.rotation_panel = s.Panel<Rotation_Panel>("rotation", false);
        Store_Panel store = s.core.store_panel = s.Panel<Store_Panel>("store", false);

        s.Button("play", null, (s.core, "ButtonPlay", null));
        s.Button("restart", gameover.gameObject, (gameover, "PanelHide", null), (s.core, "ButtonPlay", null));
        s.Button("rotate", null, (s.generator, "RotateFigure", null));
        s.Button("sound", null, (sound, "SoundSwitch", null), (menu.uswb, "UpdateButton", null));
        s.Button("store", null, (s.core, "StoreOpen", null));
        s.Button("store_close", store.gameObject, (store, "PanelHide", null));
        foreach (string id in new[] { Purchaser.PURCHAS_1, Purchaser.PURCHAS_2, Purchaser.PURCHAS_3, Purchaser.PURCHAS_4, Purchaser.PURCHAS_REMOVE_ADS })
            s.Button("buy_" + id, store.gameObject, (purchaser, "BuyProductID", id));
        s.Button("restore", store.gameObject, (purchaser, "RestorePurchases", null));
        s.Button("rotation_ad", rotation.gameObject, (ads, "ShowRewardAds", null), (rotation, "PanelHide", null));
        s.Button("rotation_store", rotation.gameObject, (s.core, "StoreOpen", null), (rotation, "PanelHide", null));
        s.Button("rotation_no", rotation.gameObject, (rotation, "PanelHide", null), (s.core, "GameOver", null));

        Engine.Load(node, wallExplosion, scoreText);
        return s;
    }

    // Выполняет команду игрока; возвращает ошибку или null
    public string Command(string _line)
    {
        string[] words = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 2 && words[0] == "click" && buttons.TryGetValue(words[1], out GameObject button))
        {
            GameObject panel = buttonPanels[words[1]];
            if (panel != null && !panel.activeSelf)
                return words[1] + " is not shown";
            button.SendMessage("OnMouseDown");
            button.SendMessage("OnMouseUp");
            return null;
        }
        if (words.Length == 4 && words[0] == "drag" && slots.TryGetValue(words[1], out FigureGroup slot)
            && int.TryParse(words[2], out int x) && int.TryParse(words[3], out int y) && x >= 0 && x <= 9 && y >= 0 && y <= 9)
        {
            slot.gameObject.SendMessage("OnMouseDown");
            Input.mousePosition = generator.mapNodes[x, y].transform.position;
            slot.gameObject.SendMessage("OnMouseDrag");
            slot.gameObject.SendMessage("OnMouseUp");
            return null;
        }
        return "commands: click " + string.Join("|", buttons.Keys) + ", drag left|bottom|right X Y (0 to 9)";
    }

    public string State()
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("score " + core.score_txt.text + " best " + core.best_score_txt.text + " rotations " + core.rotation_txt.text);
        sb.AppendLine(string.Join(" ", slots.Select(p => p.Key + " " + p.Value.current)));
        sb.AppendLine("panels " + string.Join(" ", panels.Select(p => p.Key + ":" + (p.Value.gameObject.activeSelf ? p.Value.lastTrigger : "off"))));
        for (int y = 9; y >= 0; y--)
        {
            for (int x = 0; x < 10; x++)
            {
                string sprite = generator.mapNodes[x, y].rend.sprite.name;
                sb.Append(sprite == "NONE" ? '.' : sprite == "GREY" ? '#' : sprite[0]);
            }
            sb.AppendLine();
        }
        return sb.ToString();
    }
}
