using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // Free cells: (4,4), (6,4), (4,6), (5,6); the rest are walls.
    const string SparseBoard = "##########|##########|##########|####..####|##########|####.#.###|##########|##########|##########|##########";
    // A row y1 with one free cell at x2 and blue cells up to the wall at x9; free cells in y2 and y3.
    const string RowBoard = "##########|##########|##########|##########|##########|##########|####....##|####....#.|##.BBBBBB#|##########";

    // A saved game as SaveManager writes it; the board is written as the example prints it, top row first.
    static Scene Start(string _board = null, Enums.FigureForm[] _figures = null, int _rotations = 10, bool _clear = true)
    {
        if (_clear) PlayerPrefs.DeleteAll();
        StaticUserData.score = 0; // as in a new process
        if (_board != null)
        {
            string[] rows = _board.Split('|');
            string map = "";
            for (int y = 0; y < 10; y++)
                for (int x = 0; x < 10; x++)
                {
                    char c = rows[9 - y][x];
                    map += (c == '.' ? 0 : c == '#' ? 1 : (int)Enum.GetValues<Enums.ColorNode>().First(n => n > Enums.ColorNode.GREY && n.ToString()[0] == c)) + "^";
                }
            PlayerPrefs.SetString("MapReserv", map);
            PlayerPrefs.SetString("FigureReserv", string.Join("^", _figures.Select(f => (int)f)));
            PlayerPrefs.SetInt("ScoreReserv", 5);
            PlayerPrefs.SetInt("best_score", 5);
            PlayerPrefs.SetInt("rotations", _rotations);
        }
        Scene s = Scene.Build();
        Engine.Run(2);
        return s;
    }

    // Runs the player's commands as the example does; returns what the game printed meanwhile.
    static string Do(Scene _s, params string[] _commands)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string command in _commands)
            {
                Assert.Null(_s.Command(command));
                Engine.Run(2);
            }
        }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    static string[] Lines(Scene _s) { return _s.State().Split(Environment.NewLine); }

    static string Row(Scene _s, int _y) { return Lines(_s)[3 + 9 - _y]; }

    [Fact]
    public void StartShowsMenuAndBoard_PlayDealsThreeFigures()
    {
        Scene s = Start();
        Assert.Equal("panels menu:show play:none gameover:off rotation:off store:off", Lines(s)[2]);
        Assert.Equal("score 0 best 0 rotations 10", Lines(s)[0]);
        Assert.Equal("##########", Row(s, 9));
        for (int y = 3; y <= 6; y++) Assert.Equal("....", Row(s, y).Substring(3, 4));

        Do(s, "click play");
        Assert.StartsWith("panels menu:hide play:show", Lines(s)[2]);
        Assert.DoesNotContain("NONE", Lines(s)[1]);
    }

    [Fact]
    public void FigureGoesBackFromWallAndEdge_FitsOnFreeCells_ThreeDropsDealNew()
    {
        Scene s = Start(RowBoard, new[] { Enums.FigureForm.LINE_2_HORISONTAL, Enums.FigureForm.DOT, Enums.FigureForm.DOT });
        Do(s, "click play");
        string output = Do(s, "drag left 9 2", "drag left 0 5");
        Assert.DoesNotContain("figure_put", output);
        Assert.Equal("####....#.", Row(s, 2));
        Assert.StartsWith("left LINE_2_HORISONTAL", Lines(s)[1]);

        output = Do(s, "drag left 4 2");
        Assert.Contains("sound figure_put", output);
        string row = Row(s, 2);
        Assert.True(char.IsLetter(row[4]) && row[5] == row[4] && row.Substring(6) == "..#.", row);
        Assert.StartsWith("left NONE bottom DOT", Lines(s)[1]);
        Assert.Equal("0^1^1", PlayerPrefs.GetString("FigureReserv"));

        Do(s, "drag bottom 6 2", "drag right 7 2");
        Assert.DoesNotContain("NONE", Lines(s)[1]);
    }

    [Fact]
    public void FullRowAndColumnClear_BreakWallsBeside_AndScore()
    {
        Scene s = Start(RowBoard, new[] { Enums.FigureForm.DOT, Enums.FigureForm.DOT, Enums.FigureForm.DOT });
        Do(s, "click play");
        string output = Do(s, "drag left 2 1");
        Assert.Equal("##.#....#.", Row(s, 2));
        Assert.Equal("#.........", Row(s, 1));
        Assert.Equal("##.#######", Row(s, 0));
        Assert.Contains("sound explosion", output);
        Assert.Equal("score 16 best 16 rotations 10", Lines(s)[0]);
        Assert.Equal(16, PlayerPrefs.GetInt("best_score"));
    }

    [Fact]
    public void RotateTurnsFiguresAndSpendsARotation_NoneLeftOpensStore()
    {
        Scene s = Start(RowBoard, new[] { Enums.FigureForm.LINE_2_HORISONTAL, Enums.FigureForm.T_TOP, Enums.FigureForm.DOT }, 1);
        Do(s, "click play", "click rotate");
        Assert.Equal("left LINE_2_VERTICAL bottom T_RIGHT right DOT", Lines(s)[1]);
        Assert.Equal("score 5 best 5 rotations 0", Lines(s)[0]);
        Assert.Equal(0, PlayerPrefs.GetInt("rotations"));
        Assert.Equal((int)Enums.FigureForm.LINE_2_VERTICAL + "^" + (int)Enums.FigureForm.T_RIGHT + "^1", PlayerPrefs.GetString("FigureReserv"));

        Do(s, "click rotate");
        Assert.EndsWith("store:show", Lines(s)[2]);
        Assert.StartsWith("left LINE_2_VERTICAL", Lines(s)[1]);
    }

    [Fact]
    public void EveryFormLoads_AndEachTurnIsAQuarterTurnBackToItself()
    {
        // The file's decimal points read the same where the locale writes a decimal comma
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        Dictionary<Enums.FigureForm, FigureVariantStruct> figures;
        try { figures = Start().generator.mapFigures; }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.Equal(0.5f, figures[Enums.FigureForm.CUBE_2x2].position2D.y);
        foreach (Enums.FigureForm form in Enum.GetValues<Enums.FigureForm>().Skip(1))
        {
            FigureVariantStruct f = figures[form];
            Assert.Contains(f.listFP, p => p.x == 0 && p.y == 0);
            Enums.FigureForm next = form;
            for (int i = 0; i <= f.count_rotate_variants; i++)
            {
                // NONE: the form looks the same turned
                Enums.FigureForm turned = figures[next].nextRotateForm == Enums.FigureForm.NONE ? next : figures[next].nextRotateForm;
                Assert.Equal(Cells(figures[next].listFP.Select(p => new FigurePos(p.y, -p.x))), Cells(figures[turned].listFP));
                next = turned;
            }
            Assert.Equal(form, next);
        }
    }

    static string Cells(IEnumerable<FigurePos> _cells)
    {
        int minX = _cells.Min(p => p.x), minY = _cells.Min(p => p.y);
        return string.Join(" ", _cells.Select(p => (p.x - minX) + ":" + (p.y - minY)).OrderBy(c => c));
    }

    [Fact]
    public void SecondStartContinuesTheSavedGame()
    {
        Scene s = Start(RowBoard, new[] { Enums.FigureForm.DOT, Enums.FigureForm.LINE_2_HORISONTAL, Enums.FigureForm.DOT });
        Do(s, "click play", "drag left 4 2");
        string state = s.State();

        s = Start(_clear: false);
        Assert.StartsWith("score 0 best 5", s.State());
        Do(s, "click play");
        Assert.Equal(state, s.State());
    }

    [Fact]
    public void NoFigureFits_GameOverClearsTheSave_InterstitialUnlessAdsRemoved()
    {
        Scene s = Start(SparseBoard, new[] { Enums.FigureForm.DOT, Enums.FigureForm.CUBE_2x2, Enums.FigureForm.CUBE_2x2 });
        Do(s, "click play");
        string output = Do(s, "drag left 4 4");
        Assert.Equal("panels menu:hide play:hide gameover:show rotation:off store:off", Lines(s)[2]);
        Assert.Contains("sound gameover", output);
        Assert.Contains("ad interstitial", output);
        Assert.Equal("0", PlayerPrefs.GetString("MapReserv"));
        Assert.Equal("0", PlayerPrefs.GetString("FigureReserv"));

        Do(s, "click restart");
        Assert.Equal("panels menu:hide play:show gameover:off rotation:off store:off", Lines(s)[2]);
        Assert.StartsWith("score 0", Lines(s)[0]);

        s = Start(SparseBoard, new[] { Enums.FigureForm.DOT, Enums.FigureForm.CUBE_2x2, Enums.FigureForm.CUBE_2x2 });
        PlayerPrefs.SetInt("Ads", 1);
        output = Do(s, "click play", "drag left 4 4");
        Assert.Contains("sound gameover", output);
        Assert.DoesNotContain("ad interstitial", output);
    }

    [Fact]
    public void OnlyATurnFitsWithNoRotations_RotationPanel_WatchedAdGivesTwo()
    {
        Scene s = Start(SparseBoard, new[] { Enums.FigureForm.DOT, Enums.FigureForm.LINE_2_VERTICAL, Enums.FigureForm.LINE_2_VERTICAL }, 0);
        Do(s, "click play", "drag left 4 4");
        Assert.EndsWith("gameover:off rotation:show store:off", Lines(s)[2]);

        Do(s, "click rotation_ad");
        Assert.EndsWith("rotation:off store:off", Lines(s)[2]);
        Assert.EndsWith("rotations 2", Lines(s)[0]);
        Assert.Equal(2, PlayerPrefs.GetInt("rotations"));
    }

    [Fact]
    public void UnpaidPurchaseIsRefused_PaidOneAddsRotationsOrRemovesAds()
    {
        Scene s = Start();
        string output = Do(s, "click store", "click buy_pay_1");
        Assert.Contains("OnPurchaseFailed", output);
        Assert.EndsWith("rotations 10", Lines(s)[0]);
        try
        {
            UnityPurchasing.testPurchasesPay = true;
            output = Do(s, "click buy_pay_1", "click buy_remove_ad");
        }
        finally { UnityPurchasing.testPurchasesPay = false; }
        Assert.EndsWith("rotations 20", Lines(s)[0]);
        Assert.Equal(20, PlayerPrefs.GetInt("rotations"));
        Assert.Contains("ad banner hidden", output);
        Assert.Equal(1, PlayerPrefs.GetInt("Ads"));
    }

    [Fact]
    public void SoundSwitchIsRememberedOnNextStart_EffectsSilentWhileOff()
    {
        Scene s = Start(RowBoard, new[] { Enums.FigureForm.DOT, Enums.FigureForm.DOT, Enums.FigureForm.DOT });
        Do(s, "click sound");
        s = Start(_clear: false);
        string output = Do(s, "click play", "drag left 4 2");
        Assert.Equal(".", Row(s, 2).Substring(5, 1));
        Assert.DoesNotContain("sound", output);

        Do(s, "click sound");
        Assert.Contains("sound figure_put", Do(s, "drag bottom 5 2"));
    }
}
