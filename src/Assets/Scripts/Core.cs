using UnityEngine;

// Запуск игры и её ход: меню, игра, сохранение, конец игры, повороты, магазин
public class Core : MonoBehaviour
{
    public TextMesh score_txt;
    public TextMesh best_score_txt;
    public TextMesh rotation_txt;

    public Menu_Panel menu_panel;
    public Play_Panel play_panel;
    public GameOver_Panel gameover_panel;
    public Rotation_Panel rotation_panel;
    public Store_Panel store_panel;

    private static Core instance;
    public static Core GetInstance() { return instance; }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        StaticUserData.best_score = SaveManager.GetInstance().SM_getBestScore();
        StaticUserData.rotation = SaveManager.GetInstance().SM_getRotations();

        Generator.GetInstance().GenerateMap();

        menu_panel.PanelShow();
        UpdateGameScoreGUI();
        UpdateRotationGUI();

        GoogleAdMobManager.GetInstance().BannerShow();
    }

    // Кнопка play в меню и restart в окне конца игры
    public void ButtonPlay()
    {
        menu_panel.PanelHide();
        play_panel.PanelShow();

        Generator gen = Generator.GetInstance();
        gen.count_figure_candidate = 0;

        string mapReserv = SaveManager.GetInstance().SM_getMapReserv();
        if (mapReserv != "0")
        {
            // продолжаем сохранённую игру
            gen.GenerateReservMap(mapReserv);
            StaticUserData.score = SaveManager.GetInstance().SM_getReservScore();

            string figureReserv = SaveManager.GetInstance().SM_getFigureReserv();
            if (figureReserv != "0")
                gen.GenerateReservFigure(figureReserv);
            else
                gen.GenerateFigureInGame();
        }
        else
        {
            StaticUserData.score = 0;
            gen.ClearMap(false);
            gen.ClearAllFigure();
            gen.GenerateFigureInGame();
        }
        UpdateGameScoreGUI();
    }

    public void UpdateGameScoreGUI()
    {
        score_txt.text = StaticUserData.score.ToString();
        best_score_txt.text = StaticUserData.best_score.ToString();
        SaveManager.GetInstance().SM_setBestScore(StaticUserData.best_score);
    }

    public void UpdateRotationGUI()
    {
        rotation_txt.text = StaticUserData.rotation.ToString();
        SaveManager.GetInstance().SM_setRotations(StaticUserData.rotation);
    }

    public void GameOver()
    {
        SoundController.GetInstance().PlaySingle(SoundController.SingleType.GAMEOVER);

        play_panel.PanelHide();
        gameover_panel.gameObject.SetActive(true);
        gameover_panel.PanelShow();

        SaveManager.GetInstance().SM_setMapReserv(true);
        SaveManager.GetInstance().SM_setFigureReserv(true);

        GoogleAdMobManager.GetInstance().ShowInterstitialAd();
    }

    public void MissingRotations()
    {
        rotation_panel.gameObject.SetActive(true);
        rotation_panel.PanelShow();
    }

    public void StoreOpen()
    {
        store_panel.gameObject.SetActive(true);
        store_panel.PanelShow();
    }

    public void StoreBuySuccess(string _id)
    {
        switch (_id)
        {
            case CompleteProject.Purchaser.PURCHAS_1: StaticUserData.rotation += 10; break;
            case CompleteProject.Purchaser.PURCHAS_2: StaticUserData.rotation += 25; break;
            case CompleteProject.Purchaser.PURCHAS_3: StaticUserData.rotation += 50; break;
            case CompleteProject.Purchaser.PURCHAS_4: StaticUserData.rotation += 100; break;
        }
        UpdateRotationGUI();
    }
}
