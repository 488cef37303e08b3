/*
 * Builds and runs a 10×10 block-placement board. It creates the Node grid with a randomized wall
 * layout, loads figure shapes from a text resource, and deals figures into three FigureGroup
 * slots. It also clears completed rows and columns with scoring and an explosion animation, and
 * decides when play can no longer continue. All board state lives in mapNodes: a cell counts as
 * free when isBusy is false, as a placed figure cell when only isBusy is set, and as a grey wall
 * when both isBusy and isLock are set. Awake must run first, because it sets the singleton and
 * fills mapFigures, and GenerateMap must run before any method that walks mapNodes, because it
 * creates the nodes. A clear goes from RowOrLineComplete to the AnimateExplosion coroutine and
 * then to CheckToGameOver, which tests current shapes and their rotation chains from mapFigures
 * against the board.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Generator : MonoBehaviour
{
    /// <summary>
    /// Number of figures dealt into the three slots: GenerateFigureInGame sets it to 3, while
    /// GenerateReservFigure adds one per restored figure without resetting it; it stays public, so
    /// code outside this class can change it.
    /// </summary>
    [HideInInspector]
    public int count_figure_candidate;
    
    /// <summary>
    /// World-space spacing between neighbouring cells; cell (x, y) sits at (x * 0.48 - 2.18, y *
    /// 0.48 - 2.16), so the board spans -2.18..2.14 horizontally and -2.16..2.16 vertically, and
    /// AnimateExplosion repeats the same formula to place wall effects.
    /// </summary>
    private float xOffset = 0.48f;
    private float yOffset = 0.48f;

    /// <summary>
    /// Board side length used by the loops; the arrays below are sized with a literal 10 and
    /// several bounds checks compare against a literal 9, so all of these must change together to
    /// resize the board.
    /// </summary>
    private int maxMapSize = 10;
    /// <summary>
    /// Shape definitions keyed by figure form, filled once in Awake; the rotation checks follow
    /// nextRotateForm through this dictionary, so every form reachable that way must be a key here.
    /// </summary>
    public Dictionary<Enums.FigureForm, FigureVariantStruct> mapFigures = new Dictionary<Enums.FigureForm, FigureVariantStruct>();

    /// <summary>
    /// Indexed [x, y], with x as column and y as row; GenerateMap fills every slot, and the other
    /// board methods assume all 100 entries are non-null.
    /// </summary>
    public Node[,] mapNodes = new Node[10, 10];
    /// <summary>
    /// Start layout, where true marks a playable cell and false a grey wall; InitRandomStartMap
    /// writes it and ClearMap(false) restores the board from it.
    /// </summary>
    public bool[,] mapNodesEmpty = new bool[10, 10];

    /// <summary>
    /// Colour that ChangeSmoothColorMap paints busy cells with; ChackChangeColorMap replaces it
    /// with a random value.
    /// </summary>
    public Enums.ColorNode currentColorMap = Enums.ColorNode.BLUE;
    /// <summary>
    /// Nodes collected by RowOrLineComplete for clearing, unique by grid position; AnimateExplosion
    /// walks it and then empties it, so it is state shared between a clear and its animation.
    /// </summary>
    private List<Node> listCandodateAnimation = new List<Node>();

    /// <summary>
    /// Prefab instantiated once per cell in GenerateMap; it must carry a Node, and AnimateExplosion
    /// also fetches an AnimationNodeExplosion component from the same object.
    /// </summary>
    public GameObject node_instance;
    /// <summary>
    /// Spawned over each wall cell as it is destroyed; scoreTextMeshObject must carry a TextMesh,
    /// which receives the '+N' popup text.
    /// </summary>
    public GameObject effect_wall_expl;
    public GameObject scoreTextMeshObject;

    /// <summary>
    /// The three figure slots; the map colour change, rotation and both game-over tests look at all
    /// three together.
    /// </summary>
    public FigureGroup figure_group_left;
    public FigureGroup figure_group_bottom;
    public FigureGroup figure_group_right;

    /// <summary>
    /// Singleton reference assigned in Awake; GetInstance returns null until then, and if several
    /// Generators exist the last one to wake wins.
    /// </summary>
    private static Generator instance;

    public static Generator GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Unity runs Awake before any Start, so code that calls GetInstance from a Start method finds
    /// the singleton set and mapFigures already filled.
    /// </summary>
    void Awake()
    {
        instance = this;
        LoadFiguresFromResources();
    }

    /// <summary>
    /// Marks the fixed 4×4 centre (x and y from 3 to 6) as playable, then gives each of the 16
    /// cells bordering it on its sides a 50% chance to be playable; Random.Range(0, 2) returns 0 or
    /// 1 because the int upper bound is exclusive. Cells it does not touch, including the ring's
    /// diagonal corners such as (2, 2), keep their previous value, which is false on the first
    /// call.
    /// </summary>
    public void InitRandomStartMap()
    {
        mapNodesEmpty[3, 3] = true;
        mapNodesEmpty[4, 3] = true;
        mapNodesEmpty[5, 3] = true;
        mapNodesEmpty[6, 3] = true;

        mapNodesEmpty[3, 4] = true;
        mapNodesEmpty[4, 4] = true;
        mapNodesEmpty[5, 4] = true;
        mapNodesEmpty[6, 4] = true;

        mapNodesEmpty[3, 5] = true;
        mapNodesEmpty[4, 5] = true;
        mapNodesEmpty[5, 5] = true;
        mapNodesEmpty[6, 5] = true;

        mapNodesEmpty[3, 6] = true;
        mapNodesEmpty[4, 6] = true;
        mapNodesEmpty[5, 6] = true;
        mapNodesEmpty[6, 6] = true;


        // Border cells are redrawn on every call, so a repeat call can turn a previously playable
        // border cell back into a wall.
        mapNodesEmpty[3, 2] = Random.Range(0, 2) == 1;
        mapNodesEmpty[4, 2] = Random.Range(0, 2) == 1;
        mapNodesEmpty[5, 2] = Random.Range(0, 2) == 1;
        mapNodesEmpty[6, 2] = Random.Range(0, 2) == 1;

        mapNodesEmpty[2, 3] = Random.Range(0, 2) == 1;
        mapNodesEmpty[7, 3] = Random.Range(0, 2) == 1;

        mapNodesEmpty[2, 4] = Random.Range(0, 2) == 1;
        mapNodesEmpty[7, 4] = Random.Range(0, 2) == 1;

        mapNodesEmpty[2, 5] = Random.Range(0, 2) == 1;
        mapNodesEmpty[7, 5] = Random.Range(0, 2) == 1;

        mapNodesEmpty[2, 6] = Random.Range(0, 2) == 1;
        mapNodesEmpty[7, 6] = Random.Range(0, 2) == 1;

        mapNodesEmpty[3, 7] = Random.Range(0, 2) == 1;
        mapNodesEmpty[4, 7] = Random.Range(0, 2) == 1;
        mapNodesEmpty[5, 7] = Random.Range(0, 2) == 1;
        mapNodesEmpty[6, 7] = Random.Range(0, 2) == 1;

    }

    /// <summary>
    /// Creates any missing Node instances, stores each node's grid position and paints it from the
    /// layout. Nodes already in mapNodes are reused, so a second call creates no new objects. Only
    /// walls get isLock and isBusy set here; playable cells just get colour NONE.
    /// </summary>
    public void GenerateMap()
    {
        InitRandomStartMap();

        for (int y = 0; y < maxMapSize; y++)
        {
            for (int x = 0; x < maxMapSize; x++)
            {
                Node nd = mapNodes[x, y];
                if (nd == null)
                    nd = Instantiate(node_instance, new Vector3((x * xOffset) - 2.18f, (y * yOffset) - 2.16f, 0), Quaternion.identity).GetComponent<Node>();

                // IsNodePosContineInList and AnimateExplosion locate a node by these fields, so
                // they must match its array index.
                nd.map_pos_x = x;
                nd.map_pos_y = y;

                if (mapNodesEmpty[x, y] == true)
                {
                    nd.ChangeColor(Enums.ColorNode.NONE);
                }
                else
                {
                    nd.ChangeColor(Enums.ColorNode.GREY);
                    nd.isLock = true;
                    nd.isBusy = true;
                }
                mapNodes[x, y] = nd;

            }
        }
        // Shadows are computed only after the whole grid exists, because CalcShadowMap calls into
        // every node.
        CalcShadowMap();
    }


    /// <summary>
    /// Calls InitShadow on all 100 nodes and throws if any slot is still null, so it cannot run
    /// before GenerateMap.
    /// </summary>
    public void CalcShadowMap()
    {
        for (int y = 0; y < maxMapSize; y++)
        {
            for (int x = 0; x < maxMapSize; x++)
            {
                mapNodes[x, y].InitShadow();
            }
        }
    }
    /// <summary>
    /// Parses the 'figures' TextAsset, one figure per line, into mapFigures. Each line must split
    /// on '^' into exactly six fields: form name, comma-separated 'x:y' cell offsets, 'w:h'
    /// collider size, 'x:y' position, rotation variant count and the next rotation's form name.
    /// Lines with any other field count are skipped silently.
    /// </summary>
    public void LoadFiguresFromResources()
    {
        // The asset must sit under a Resources folder, because Resources.Load returns null
        // otherwise and reading text on the next line throws.
        TextAsset tAsset = Resources.Load("figures") as TextAsset;
        string[] spLines = tAsset.text.Split(new[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < spLines.Length; i++)
        {
            FigureVariantStruct fgs = new FigureVariantStruct();

            string[] spData = spLines[i].Split(new[] { "^" }, System.StringSplitOptions.RemoveEmptyEntries);

            if (spData.Length == 6)
            {
                // int.Parse and Enum.Parse throw on malformed text, which aborts loading of this
                // line and every later one.
                fgs.count_rotate_variants = int.Parse(spData[4]);
                fgs.nextRotateForm = (Enums.FigureForm)System.Enum.Parse(typeof(Enums.FigureForm), spData[5]);

                string[] w_h = spData[2].Split(new[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
                // Width and height are parsed with the invariant culture, so the decimal separator
                // is always '.', and both are scaled by 4; for example '0.5:0.25' gives
                // scaleColl2D (2, 1).
                fgs.scaleColl2D = new Vector2(float.Parse(w_h[0], System.Globalization.CultureInfo.InvariantCulture) * 4, float.Parse(w_h[1], System.Globalization.CultureInfo.InvariantCulture) * 4);

                string[] t_pos = spData[3].Split(new[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
                // Parsed with the same culture but, unlike the size, not scaled.
                fgs.position2D = new Vector2(float.Parse(t_pos[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(t_pos[1], System.Globalization.CultureInfo.InvariantCulture));


                // Each 'x:y' pair is an offset from the cell the figure is anchored on;
                // IsVerifyFigure adds these offsets to a candidate anchor, so '1:0' means one cell
                // to the right.
                string[] coords = spData[1].Split(new[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
                foreach (string crd in coords)
                {
                    string[] crd2 = crd.Split(new[] { ":" }, System.StringSplitOptions.RemoveEmptyEntries);
                    fgs.listFP.Add(new FigurePos(int.Parse(crd2[0]), int.Parse(crd2[1])));
                }

                // Dictionary.Add throws on a duplicate key, so each form may appear on only one
                // line.
                mapFigures.Add((Enums.FigureForm)System.Enum.Parse(typeof(Enums.FigureForm), spData[0]), fgs);
            }


        }
    }


    /// <summary>
    /// Picks a new map colour only when none of the three slots is active; Random.Range(2, 9)
    /// yields an int from 2 to 8, so ColorNode values below 2 or above 8 are never chosen.
    /// </summary>
    public void ChackChangeColorMap()
    {

        if (!figure_group_left.isActive && !figure_group_bottom.isActive && !figure_group_right.isActive)
        {
            currentColorMap = (Enums.ColorNode)Random.Range(2, 9);
        }
    }

    /// <summary>
    /// Coroutine that cross-fades busy cells to currentColorMap: it lowers their alpha by 3 per
    /// second, recolours them once all are transparent, then raises the alpha back. Each phase
    /// tracks the extreme alpha among busy cells, so it ends only when the slowest cell arrives;
    /// from alpha 1 a phase takes about a third of a second. With no busy cells each phase ends
    /// after one frame.
    /// </summary>
    IEnumerator ChangeSmoothColorMap()
    {

        while (true)
        {
            // Waits a frame before each step, so the fade begins on the frame after the coroutine
            // starts and advances once per frame.
            yield return null;
            float start_alpha = 0;
            for (int y = 0; y < maxMapSize; y++)
            {
                for (int x = 0; x < maxMapSize; x++)
                {
                    if (mapNodes[x, y].isBusy)
                    {
                        // The colour is rebuilt as white with the new alpha, replacing any tint
                        // the renderer held; alpha may drop below 0, and the phase ends once the
                        // largest alpha has reached 0.
                        mapNodes[x, y].rend.color = new Color(1, 1, 1, mapNodes[x, y].rend.color.a - Time.deltaTime * 3f);
                        if (mapNodes[x, y].rend.color.a > start_alpha)
                            start_alpha = mapNodes[x, y].rend.color.a;
                    }
                }
            }
            if (start_alpha <= 0)
                break;
        }

        for (int y = 0; y < maxMapSize; y++)
        {
            for (int x = 0; x < maxMapSize; x++)
            {
                if (mapNodes[x, y].isBusy)
                {
                    // Recolouring happens while every busy cell is transparent, so the fade hides
                    // the switch.
                    mapNodes[x, y].ChangeColor(currentColorMap);
                }
            }
        }

        while (true)
        {
            yield return null;
            // Starts at 1 so the minimum over busy cells decides; the phase stops when even the
            // faintest cell has reached full alpha.
            float start_alpha = 1f;
            for (int y = 0; y < maxMapSize; y++)
            {
                for (int x = 0; x < maxMapSize; x++)
                {
                    if (mapNodes[x, y].isBusy)
                    {
                        mapNodes[x, y].rend.color = new Color(1, 1, 1, mapNodes[x, y].rend.color.a + Time.deltaTime * 3f);
                        if (mapNodes[x, y].rend.color.a < start_alpha)
                            start_alpha = mapNodes[x, y].rend.color.a;
                    }
                }
            }
            if (start_alpha >= 1)
                break;
        }
    }

    /// <summary>
    /// With _toEmpty false it rebuilds the start layout from mapNodesEmpty, turning placed figure
    /// cells back into free cells and restoring every wall, including walls destroyed during play.
    /// </summary>
    public void ClearMap(bool _toEmpty)
    {

        for (int y = 0; y < maxMapSize; y++)
        {
            for (int x = 0; x < maxMapSize; x++)
            {

                // _toEmpty true overrides the layout, so every cell, walls included, becomes free.
                if (mapNodesEmpty[x, y] || _toEmpty == true)
                {
                    mapNodes[x, y].ChangeColor(Enums.ColorNode.NONE);
                    mapNodes[x, y].isLock = false;
                    mapNodes[x, y].isBusy = false;
                }
                else
                {
                    mapNodes[x, y].ChangeColor(Enums.ColorNode.GREY);
                    mapNodes[x, y].isLock = true;
                    mapNodes[x, y].isBusy = true;
                }
            }
        }
        CalcShadowMap();
    }

    /// <summary>
    /// Passes true to ClearForm for each of the three slots.
    /// </summary>
    public void ClearAllFigure()
    {
        figure_group_left.ClearForm(true);
        figure_group_bottom.ClearForm(true);
        figure_group_right.ClearForm(true);
    }

    /// <summary>
    /// Restores saved figures from a '^'-separated string whose first three fields are the integer
    /// FigureForm values for the left, bottom and right slots; fewer than three fields throws
    /// IndexOutOfRangeException. Slot colours are drawn anew rather than restored.
    /// </summary>
    public void GenerateReservFigure(string _s_figure)
    {
        var strData = _s_figure.Split(new char[] { '^' }, System.StringSplitOptions.RemoveEmptyEntries);

        // The colour check runs before the slots are filled, so it sees their state from before
        // the restore.
        ChackChangeColorMap();

        figure_group_left.currentColorNode = (Enums.ColorNode)Random.Range(2, 9);
        figure_group_bottom.currentColorNode = (Enums.ColorNode)Random.Range(2, 9);
        figure_group_right.currentColorNode = (Enums.ColorNode)Random.Range(2, 9);

        Enums.FigureForm f1 = (Enums.FigureForm)int.Parse(strData[0]);
        Enums.FigureForm f2 = (Enums.FigureForm)int.Parse(strData[1]);
        Enums.FigureForm f3 = (Enums.FigureForm)int.Parse(strData[2]);

        // count_figure_candidate grows by one per restored figure and is not reset here, so it
        // equals the number of figures dealt only if it held 0 on entry.
        if (f1 != Enums.FigureForm.NONE)
        {
            count_figure_candidate++;
            GetInstance().figure_group_left.InitFigure(f1);
        }

        if (f2 != Enums.FigureForm.NONE)
        {
            count_figure_candidate++;
            GetInstance().figure_group_bottom.InitFigure(f2);
        }

        if (f3 != Enums.FigureForm.NONE)
        {
            count_figure_candidate++;
            GetInstance().figure_group_right.InitFigure(f3);
        }


        // With nothing to restore, a fresh set is dealt instead, and GenerateFigureInGame
        // overwrites the count with 3.
        if (f1 == Enums.FigureForm.NONE && f2 == Enums.FigureForm.NONE && f3 == Enums.FigureForm.NONE)
            GenerateFigureInGame();
    }

    /// <summary>
    /// Restores the board from 100 '^'-separated integers read in row order, where field index = y
    /// * 10 + x, so cell (3, 2) comes from field 23. NONE becomes a free cell, GREY a wall, and any
    /// other colour a busy but unlocked figure cell. Fewer than 100 fields throws.
    /// </summary>
    public void GenerateReservMap(string _s_map)
    {
        var strData = _s_map.Split(new char[] { '^' }, System.StringSplitOptions.RemoveEmptyEntries);

        int cnt = 0;
        for (int y = 0; y < maxMapSize; y++)
        {
            for (int x = 0; x < maxMapSize; x++)
            {
                Enums.ColorNode nd = (Enums.ColorNode)int.Parse(strData[cnt]);
                mapNodes[x, y].ChangeColor(nd);
                if (nd == Enums.ColorNode.NONE)
                {
                    mapNodes[x, y].isBusy = false;
                    mapNodes[x, y].isLock = false;
                }
                else if (nd == Enums.ColorNode.GREY)
                {
                    mapNodes[x, y].isBusy = true;
                    mapNodes[x, y].isLock = true;
                }
                else
                {
                    mapNodes[x, y].isBusy = true;
                    mapNodes[x, y].isLock = false;
                }
                cnt++;
            }
        }
        CalcShadowMap();
    }

    /// <summary>
    /// Deals a fresh figure into each slot and sets the count to 3. The weighted list is rebuilt
    /// for every slot, with the same content since the score does not change in between. Each draw
    /// is independent, so two slots can receive the same form.
    /// </summary>
    public void GenerateFigureInGame()
    {
        count_figure_candidate = 3;
        ChackChangeColorMap();

        // Each slot draws its colour from 2..8 on its own, so slots may share a colour.
        figure_group_left.currentColorNode = (Enums.ColorNode)Random.Range(2, 9);
        figure_group_bottom.currentColorNode = (Enums.ColorNode)Random.Range(2, 9);
        figure_group_right.currentColorNode = (Enums.ColorNode)Random.Range(2, 9);

        List<Enums.FigureForm> listCandidateFigure = GetRandomCandidateFigure();
        // With int bounds the upper bound is excluded, so any index from 0 to Count - 1 can be
        // picked; a form listed eight times is eight times as likely as one listed once.
        figure_group_left.InitFigure(listCandidateFigure[Random.Range(0, listCandidateFigure.Count)]);
        listCandidateFigure = GetRandomCandidateFigure();
        figure_group_bottom.InitFigure(listCandidateFigure[Random.Range(0, listCandidateFigure.Count)]);
        listCandidateFigure = GetRandomCandidateFigure();
        figure_group_right.InitFigure(listCandidateFigure[Random.Range(0, listCandidateFigure.Count)]);

        SaveManager.GetInstance().SM_setFigureReserv(false);
    }

    /// <summary>
    /// Spends one rotation to turn every slot that has a next form. With no rotations left it plays
    /// a click and opens the store instead. If any slot fails IsCheck it returns before the sound,
    /// the decrement and the GUI update, so nothing is spent.
    /// </summary>
    public void RotateFigure()
    {
        if (StaticUserData.rotation == 0)
        {
            SoundController.GetInstance().PlaySingle(SoundController.SingleType.MENU_CLICK);
            Core.GetInstance().StoreOpen();
            return;
        }

        if (!(figure_group_left.IsCheck() && figure_group_bottom.IsCheck() && figure_group_right.IsCheck()))
        {
            return;
        }

        SoundController.GetInstance().PlaySingle(SoundController.SingleType.ROTATE);

        // The guard keeps a positive counter from being decremented below zero.
        if (StaticUserData.rotation > 0)
            StaticUserData.rotation--;

        Core.GetInstance().UpdateRotationGUI();

        // Slots whose nextRotateForm is NONE stay as they are.
        if (figure_group_left.nextRotateForm != Enums.FigureForm.NONE)
            figure_group_left.RotateAnim(figure_group_left.nextRotateForm);

        if (figure_group_bottom.nextRotateForm != Enums.FigureForm.NONE)
            figure_group_bottom.RotateAnim(figure_group_bottom.nextRotateForm);

        if (figure_group_right.nextRotateForm != Enums.FigureForm.NONE)
            figure_group_right.RotateAnim(figure_group_right.nextRotateForm);
    }

    /// <summary>
    /// Runs after a rotation animation. Once every slot passes IsCheck and no rotations remain, it
    /// reports MissingRotations when no current shape fits the board but some rotation of one
    /// would.
    /// </summary>
    public void FinishRotateFigureAnim()
    {
        if (!(figure_group_left.IsCheck() && figure_group_bottom.IsCheck() && figure_group_right.IsCheck()))
        {
            return;
        }

        if (StaticUserData.rotation == 0)
        {
            bool v1 = GetInstance().VerifyIdentityToGameOver();
            bool v2 = GetInstance().VerifyRotateToGameOver();
            if (v1 == true && v2 == false)
            {
                Core.GetInstance().MissingRotations();
            }
        }
    }


    /// <summary>
    /// Returns a bit set for the cell's lines: 1 if row _el_y is fully busy and 2 if column _el_x
    /// is, so 0 means neither and 3 means both. One loop checks both lines, using x as the row
    /// index for the column, and walls count as busy. Example: a full row 4 and a column 7 with one
    /// free cell give 1 + 0 = 1.
    /// </summary>
    public int ChackLineOrRowComplete(int _el_x, int _el_y)
    {
        int lnR = 1;
        int lnC = 2;
        for (int x = 0; x < maxMapSize; x++)
        {
            if (mapNodes[x, _el_y].isBusy == false)
            {
                lnR = 0;
            }
            if (mapNodes[_el_x, x].isBusy == false)
            {
                lnC = 0;
            }
        }
        return lnR + lnC;
    }

    /// <summary>
    /// Returns false as soon as any slot's figure fits somewhere on the board, in its current shape
    /// or in any rotation reached by following nextRotateForm, and true when none does. Empty slots
    /// are skipped, so three empty slots give true.
    /// </summary>
    public bool VerifyRotateToGameOver()
    {
        // ver.0.0.2 cheak rotating variants of figure
        Enums.FigureForm nextRotateForm = Enums.FigureForm.NONE;

        if (figure_group_left.listPosFigureElements.Count > 0)
        {
            // Steps run from 0 to count_rotate_variants inclusive: step 0 tests the slot's current
            // cells, and each later step takes the next form in the chain from mapFigures.
            // Example: count_rotate_variants 3 tests the current shape plus three successors, four
            // shapes in all.
            for (int step = 0; step <= figure_group_left.currentFigureStruct.count_rotate_variants; step++)
            {

                List<FigurePos> listPosFigureElements = figure_group_left.listPosFigureElements;

                if (step > 0)
                {
                    // Every form in the chain must be a key of mapFigures, or this lookup throws
                    // KeyNotFoundException.
                    FigureVariantStruct fgs = mapFigures[nextRotateForm];
                    listPosFigureElements = new List<FigurePos>(fgs.listFP);
                    nextRotateForm = fgs.nextRotateForm;
                }
                if (IsVerifyFigure(listPosFigureElements))
                    return false;

                // The chain starts from the current figure's nextRotateForm, set after step 0 so
                // that step 1 can use it; each slot's loop sets it afresh, so the value left by
                // the previous slot is never read.
                if (step == 0)
                    nextRotateForm = figure_group_left.currentFigureStruct.nextRotateForm;
            }
        }

        if (figure_group_bottom.listPosFigureElements.Count > 0) //если фигура есть, то проверить
        {
            for (int step = 0; step <= figure_group_bottom.currentFigureStruct.count_rotate_variants; step++)
            {
                List<FigurePos> listPosFigureElements = figure_group_bottom.listPosFigureElements;

                if (step > 0)
                {
                    FigureVariantStruct fgs = mapFigures[nextRotateForm];
                    listPosFigureElements = new List<FigurePos>(fgs.listFP);
                    nextRotateForm = fgs.nextRotateForm;
                }
                if (IsVerifyFigure(listPosFigureElements))
                    return false;

                if (step == 0)
                    nextRotateForm = figure_group_bottom.currentFigureStruct.nextRotateForm;
            }
        }

        if (figure_group_right.listPosFigureElements.Count > 0)
        {
            for (int step = 0; step <= figure_group_right.currentFigureStruct.count_rotate_variants; step++)
            {

                List<FigurePos> listPosFigureElements = figure_group_right.listPosFigureElements;

                if (step > 0)
                {
                    FigureVariantStruct fgs = mapFigures[nextRotateForm];
                    listPosFigureElements = new List<FigurePos>(fgs.listFP);
                    nextRotateForm = fgs.nextRotateForm;
                }
                if (IsVerifyFigure(listPosFigureElements))
                    return false;

                if (step == 0)
                    nextRotateForm = figure_group_right.currentFigureStruct.nextRotateForm;
            }
        }

        return true;
    }

    /// <summary>
    /// Same test as VerifyRotateToGameOver but with each slot's current shape only: false when any
    /// present figure fits, true otherwise, including when all slots are empty.
    /// </summary>
    public bool VerifyIdentityToGameOver()
    {


        if (figure_group_left.listPosFigureElements.Count > 0) //если фигура есть, то проверить
            if (IsVerifyFigure(figure_group_left.listPosFigureElements))
                return false;
        if (figure_group_bottom.listPosFigureElements.Count > 0) //если фигура есть, то проверить
            if (IsVerifyFigure(figure_group_bottom.listPosFigureElements))
                return false;
        if (figure_group_right.listPosFigureElements.Count > 0) //если фигура есть, то проверить
            if (IsVerifyFigure(figure_group_right.listPosFigureElements))
                return false;

        return true;
    }

    /// <summary>
    /// Returns true if the shape fits with its offsets added to some free anchor cell, where every
    /// resulting cell must lie within 0..9 and not be busy. Anchors are scanned row by row from (0,
    /// 0), and the first fit returns. An empty offset list fits at the first free cell. Example:
    /// offsets (0,0),(1,0) cannot anchor at x = 9 because 9 + 1 exceeds 9, but they fit at (8, 4)
    /// when (8, 4) and (9, 4) are free.
    /// </summary>
    bool IsVerifyFigure(List<FigurePos> _listPosFigureElements)
    {
        bool result = true;
        for (int y = 0; y < maxMapSize; y++)
        {
            for (int x = 0; x < maxMapSize; x++)
            {
                if (mapNodes[x, y].isBusy == false)
                {
                    foreach (FigurePos fgp in _listPosFigureElements)
                    {
                        // Bounds are checked before indexing, so an offset past the edge rejects
                        // the anchor instead of throwing.
                        if ((x + fgp.x) > 9 || (x + fgp.x) < 0 || (y + fgp.y) < 0 || (y + fgp.y) > 9)
                        {
                            result = false;
                            break;
                        }
                        if (mapNodes[x + fgp.x, y + fgp.y].isBusy) //если ячейка занята (то устанавливаем флаг result в false)
                        {
                            result = false;
                            break;
                        }
                    }
                    // After a failed anchor, result is reset to true before the next one is tried.
                    if (result == true)
                    {
                        return true;
                    }
                    else
                        result = true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Collects the cells to clear for the rows in _listRows and the columns in _listColumns,
    /// scores them and starts the explosion. For each entry it walks its whole line and takes every
    /// busy unlocked cell; a wall is taken only when it sits directly beside a taken unlocked cell
    /// on the same line. Taken cells get colorNode NONE at once but keep isBusy and isLock until
    /// AnimateExplosion frees them.
    /// </summary>
    public void RowOrLineComplete(List<FigurePos> _listRows, List<FigurePos> _listColumns)
    {

        //============  RIGHT + LEFT  ==================

        int tmp_score = 0;
        // Each newly collected cell is worth 1 + appendScore, and appendScore grows by 2 after
        // every line, so later lines in the same clear pay more. Example with no walls: one full
        // row of 10 new cells scores 10 - 1 = 9. A column crossing it then adds 9 new cells at 3
        // each, 27 - 3 = 24, for 33 in total.
        int appendScore = 0;
        //  вокруг  ячеек которые анимируем
        foreach (FigurePos fgp in _listRows)
        {
            for (int w = 0; w < maxMapSize; w++)
            {
                // w runs from 0 to 9, so the two directions together cover the whole line from any
                // start cell; at w = 0 both branches reach the start cell, and the duplicate check
                // stops it from being counted twice.
                if ((fgp.x - w) >= 0 && mapNodes[fgp.x - w, fgp.y].isLock == false && mapNodes[fgp.x - w, fgp.y].isBusy == true)
                {
                    mapNodes[fgp.x - w, fgp.y].colorNode = Enums.ColorNode.NONE;
                    // A cell shared by a row and a column, or reached twice within one line, is
                    // added and paid for only once.
                    if (IsNodePosContineInList(listCandodateAnimation, mapNodes[fgp.x - w, fgp.y]) == false)
                    {
                        listCandodateAnimation.Add(mapNodes[fgp.x - w, fgp.y]);
                        tmp_score += 1 + appendScore;

                    }

                    // Walls one step further out and one step back from the current cell are
                    // collected with it.
                    if ((fgp.x - (w + 1)) >= 0)
                        if (mapNodes[fgp.x - (w + 1), fgp.y].isLock == true)
                        {
                            mapNodes[fgp.x - (w + 1), fgp.y].colorNode = Enums.ColorNode.NONE;
                            if (IsNodePosContineInList(listCandodateAnimation, mapNodes[fgp.x - (w + 1), fgp.y]) == false)
                            {
                                listCandodateAnimation.Add(mapNodes[fgp.x - (w + 1), fgp.y]);
                                tmp_score += 1 + appendScore;
                            }
                        }
                    if ((fgp.x - (w - 1)) < 9)
                        if (mapNodes[fgp.x - (w - 1), fgp.y].isLock == true)
                        {
                            mapNodes[fgp.x - (w - 1), fgp.y].colorNode = Enums.ColorNode.NONE;
                            if (IsNodePosContineInList(listCandodateAnimation, mapNodes[fgp.x - (w - 1), fgp.y]) == false)
                            {
                                listCandodateAnimation.Add(mapNodes[fgp.x - (w - 1), fgp.y]);
                                tmp_score += 1 + appendScore;
                            }
                        }
                }
                if ((fgp.x + w) <= 9 && mapNodes[fgp.x + w, fgp.y].isLock == false && mapNodes[fgp.x + w, fgp.y].isBusy == true)
                {
                    mapNodes[fgp.x + w, fgp.y].colorNode = Enums.ColorNode.NONE;
                    if (IsNodePosContineInList(listCandodateAnimation, mapNodes[fgp.x + w, fgp.y]) == false)
                    {
                        listCandodateAnimation.Add(mapNodes[fgp.x + w, fgp.y]);
                        tmp_score += 1 + appendScore;
                    }
                    if ((fgp.x + (w + 1)) <= 9)
                        if (mapNodes[fgp.x + (w + 1), fgp.y].isLock == true)
                        {
                            mapNodes[fgp.x + (w + 1), fgp.y].colorNode = Enums.ColorNode.NONE;
                            if (IsNodePosContineInList(listCandodateAnimation, mapNodes[fgp.x + (w + 1), fgp.y]) == false)
                            {
                                listCandodateAnimation.Add(mapNodes[fgp.x + (w + 1), fgp.y]);
                                tmp_score += 1 + appendScore;
                            }
                        }
                    if ((fgp.x + (w - 1)) >= 0)
                        if (mapNodes[fgp.x + (w - 1), fgp.y].isLock == true)
                        {
                            mapNodes[fgp.x + (w - 1), fgp.y].colorNode = Enums.ColorNode.NONE;
                            if (IsNodePosContineInList(listCandodateAnimation, mapNodes[fgp.x + (w - 1), fgp.y]) == false)
                            {
                                listCandodateAnimation.Add(mapNodes[fgp.x + (w - 1), fgp.y]);
                                tmp_score += 1 + appendScore;
                            }
                        }
                }
            }
            // Subtracting once per line means a line of n new cells at weight k earns (n - 1) * k.
            tmp_score -= 1 + appendScore;
            appendScore += 2;

        }
        //============  TOP + BOTTOM  ==================
        foreach (FigurePos fgp in _listColumns)
        {
            // Columns repeat the row logic along y and continue both appendScore and the shared
            // candidate list, so a cell already taken by a row is not paid again.
            for (int w = 0; w < maxMapSize; w++)
            {
                if ((fgp.y - w) >= 0 && mapNodes[fgp.x, fgp.y - w].isLock == false && mapNodes[fgp.x, fgp.y - w].isBusy == true)
                {
                    mapNodes[fgp.x, fgp.y - w].colorNode = Enums.ColorNode.NONE;
                    if (IsNodePosContineInList(listCandodateAnimation, mapNodes[fgp.x, fgp.y - w]) == false)
                    {
                        listCandodateAnimation.Add(mapNodes[fgp.x, fgp.y - w]);
                        tmp_score += 1 + appendScore;
                    }
                    if ((fgp.y - (w + 1)) >= 0)
                        if (mapNodes[fgp.x, fgp.y - (w + 1)].isLock == true)
                        {
                            mapNodes[fgp.x, fgp.y - (w + 1)].colorNode = Enums.ColorNode.NONE;
                            if (IsNodePosContineInList(listCandodateAnimation, mapNodes[fgp.x, fgp.y - (w + 1)]) == false)
                            {
                                listCandodateAnimation.Add(mapNodes[fgp.x, fgp.y - (w + 1)]);
                                tmp_score += 1 + appendScore;
                            }
                        }
                    if ((fgp.y - (w - 1)) <= 9)
                        if (mapNodes[fgp.x, fgp.y - (w - 1)].isLock == true)
                        {
                            mapNodes[fgp.x, fgp.y - (w - 1)].colorNode = Enums.ColorNode.NONE;
                            if (IsNodePosContineInList(listCandodateAnimation, mapNodes[fgp.x, fgp.y - (w - 1)]) == false)
                            {
                                listCandodateAnimation.Add(mapNodes[fgp.x, fgp.y - (w - 1)]);
                                tmp_score += 1 + appendScore;
                            }
                        }
                }
                if ((fgp.y + w) <= 9 && mapNodes[fgp.x, fgp.y + w].isLock == false && mapNodes[fgp.x, fgp.y + w].isBusy == true)
                {
                    mapNodes[fgp.x, fgp.y + w].colorNode = Enums.ColorNode.NONE;
                    if (IsNodePosContineInList(listCandodateAnimation, mapNodes[fgp.x, fgp.y + w]) == false)
                    {
                        listCandodateAnimation.Add(mapNodes[fgp.x, fgp.y + w]);
                        tmp_score += 1 + appendScore;
                    }
                    if ((fgp.y + (w + 1)) <= 9)
                        if (mapNodes[fgp.x, fgp.y + (w + 1)].isLock == true)
                        {
                            mapNodes[fgp.x, fgp.y + (w + 1)].colorNode = Enums.ColorNode.NONE;
                            if (IsNodePosContineInList(listCandodateAnimation, mapNodes[fgp.x, fgp.y + (w + 1)]) == false)
                            {
                                listCandodateAnimation.Add(mapNodes[fgp.x, fgp.y + (w + 1)]);
                                tmp_score += 1 + appendScore;
                            }
                        }
                    if ((fgp.y + (w - 1)) >= 0)
                        if (mapNodes[fgp.x, fgp.y + (w - 1)].isLock == true)
                        {
                            mapNodes[fgp.x, fgp.y + (w - 1)].colorNode = Enums.ColorNode.NONE;
                            if (IsNodePosContineInList(listCandodateAnimation, mapNodes[fgp.x, fgp.y + (w - 1)]) == false)
                            {
                                listCandodateAnimation.Add(mapNodes[fgp.x, fgp.y + (w - 1)]);
                                tmp_score += 1 + appendScore;
                            }
                        }
                }
            }
            tmp_score -= 1 + appendScore;
            appendScore += 2;
        }

        // StartCoroutine runs AnimateExplosion up to its first yield before returning, so the
        // first cell is already freed and its popup spawned before the score below is updated.
        StartCoroutine(AnimateExplosion(tmp_score, _listRows, _listColumns));

        // The best score follows the running score whenever the running score reaches or passes
        // it.
        StaticUserData.score += tmp_score;
        if (StaticUserData.score >= StaticUserData.best_score)
            StaticUserData.best_score = StaticUserData.score;

        Core.GetInstance().UpdateGameScoreGUI();

        SaveManager.GetInstance().SM_setMapReserv(false);
    }

    /// <summary>
    /// Frees the collected cells one at a time, 0.03 seconds apart, so 12 cells take about 0.36
    /// seconds, then recomputes all shadows and checks for game over. For every cell it spawns a
    /// popup at the first row entry's cell, or at the first column entry's if there were no rows,
    /// so one popup appears per cleared cell at the same spot.
    /// </summary>
    IEnumerator AnimateExplosion(int _tmp_score, List<FigurePos> _listRows, List<FigurePos> _listColumns)
    {
        for (int i = 0; i < listCandodateAnimation.Count; i++)
        {
            if (_listRows.Count > 0)
            {
                // The popup shows the score of the whole clear, not the cell's own share.
                TextMesh tmsh = Instantiate(scoreTextMeshObject, mapNodes[_listRows[0].x, _listRows[0].y].transform.position, Quaternion.identity).GetComponent<TextMesh>();
                tmsh.text = "+" + _tmp_score;
            }
            else
            if (_listColumns.Count > 0)
            {
                TextMesh tmsh = Instantiate(scoreTextMeshObject, mapNodes[_listColumns[0].x, _listColumns[0].y].transform.position, Quaternion.identity).GetComponent<TextMesh>();
                tmsh.text = "+" + _tmp_score;
            }

            // isLock is read before it is cleared below, so walls get the wall effect and the
            // explosion sound while figure cells get the placing sound.
            if (listCandodateAnimation[i].isLock)
            {
                Instantiate(effect_wall_expl, new Vector3((listCandodateAnimation[i].map_pos_x * xOffset) - 2.18f, (listCandodateAnimation[i].map_pos_y * yOffset) - 2.16f, 0), Quaternion.identity);
                SoundController.GetInstance().PlaySingle(SoundController.SingleType.EXPLOSION);
            }
            else
                SoundController.GetInstance().PlaySingle(SoundController.SingleType.FIGURE_PUT);

            listCandodateAnimation[i].GetComponent<AnimationNodeExplosion>().StartExplosionAnimation();

            // A cell becomes free only at this point, so any check made during the animation still
            // sees the cells not yet reached as busy.
            listCandodateAnimation[i].isBusy = false;
            listCandodateAnimation[i].isLock = false;
            // Refreshes shadows for this cell and for the up to three cells in each of the rows
            // above and below it; the full CalcShadowMap after the loop refreshes every node
            // again.
            listCandodateAnimation[i].InitShadow();

            if (listCandodateAnimation[i].map_pos_y + 1 <= 9)
            {
                mapNodes[listCandodateAnimation[i].map_pos_x, listCandodateAnimation[i].map_pos_y + 1].InitShadow();
                if (listCandodateAnimation[i].map_pos_x + 1 <= 9)
                    mapNodes[listCandodateAnimation[i].map_pos_x + 1, listCandodateAnimation[i].map_pos_y + 1].InitShadow();
                if (listCandodateAnimation[i].map_pos_x - 1 >= 0)
                    mapNodes[listCandodateAnimation[i].map_pos_x - 1, listCandodateAnimation[i].map_pos_y + 1].InitShadow();

            }

            if (listCandodateAnimation[i].map_pos_y - 1 >= 0)
            {
                mapNodes[listCandodateAnimation[i].map_pos_x, listCandodateAnimation[i].map_pos_y - 1].InitShadow();
                if (listCandodateAnimation[i].map_pos_x + 1 <= 9)
                    mapNodes[listCandodateAnimation[i].map_pos_x + 1, listCandodateAnimation[i].map_pos_y - 1].InitShadow();
                if (listCandodateAnimation[i].map_pos_x - 1 >= 0)
                    mapNodes[listCandodateAnimation[i].map_pos_x - 1, listCandodateAnimation[i].map_pos_y - 1].InitShadow();

            }

            yield return new WaitForSeconds(0.03f);
        }

        // Emptied only after every cell has been processed, ready for the next RowOrLineComplete.
        listCandodateAnimation.Clear();

        CalcShadowMap();

        // Game over is judged only after every collected cell has been freed.
        CheckToGameOver();
    }


    /// <summary>
    /// Ends the game when no slot's figure fits in any shape, current or rotated. If only a
    /// rotation would fit and no rotations remain, it calls MissingRotations instead. v2 also tests
    /// each current shape at step 0, so v2 true implies v1 true, and when v1 is false neither
    /// branch runs.
    /// </summary>
    public void CheckToGameOver()
    {
        bool v1 = GetInstance().VerifyIdentityToGameOver();
        bool v2 = GetInstance().VerifyRotateToGameOver();
        SaveManager.GetInstance().SM_setMapReserv(false);

        if (v2 == true && v1 == true)
        {
            Core.GetInstance().GameOver();
        }
        else if (v1 == true && v2 == false && StaticUserData.rotation <= 0)
        {
            Core.GetInstance().MissingRotations();
        }
    }


    List<Enums.FigureForm> GetRandomCandidateFigure()
    {
        List<Enums.FigureForm> list = new List<Enums.FigureForm>();

        list.Add(Enums.FigureForm.CUBE_2x2);
        list.Add(Enums.FigureForm.CUBE_2x2);
        list.Add(Enums.FigureForm.CUBE_2x2);
        list.Add(Enums.FigureForm.CUBE_2x2);
        list.Add(Enums.FigureForm.CUBE_2x2);

        list.Add(Enums.FigureForm.CUBE_2x2);
        list.Add(Enums.FigureForm.CUBE_2x2);
        list.Add(Enums.FigureForm.CUBE_2x2);
        list.Add(Enums.FigureForm.LINE_2_VERTICAL);

        list.Add(Enums.FigureForm.LINE_2_VERTICAL);
        list.Add(Enums.FigureForm.LINE_2_HORISONTAL);
        list.Add(Enums.FigureForm.LINE_2_HORISONTAL);
        list.Add(Enums.FigureForm.LINE_2_VERTICAL);

        list.Add(Enums.FigureForm.LINE_2_VERTICAL);
        list.Add(Enums.FigureForm.LINE_2_HORISONTAL);
        list.Add(Enums.FigureForm.LINE_2_HORISONTAL);
        list.Add(Enums.FigureForm.LINE_3_VERTICAL);

        list.Add(Enums.FigureForm.LINE_3_VERTICAL);
        list.Add(Enums.FigureForm.LINE_3_HORISONTAL);
        list.Add(Enums.FigureForm.LINE_3_HORISONTAL);
        list.Add(Enums.FigureForm.LINE_3_VERTICAL);

        list.Add(Enums.FigureForm.LINE_3_VERTICAL);
        list.Add(Enums.FigureForm.LINE_3_HORISONTAL);
        list.Add(Enums.FigureForm.LINE_3_HORISONTAL);
        list.Add(Enums.FigureForm.LINE_4_VERTICAL);

        list.Add(Enums.FigureForm.LINE_4_VERTICAL);
        list.Add(Enums.FigureForm.LINE_4_HORISONTAL);
        list.Add(Enums.FigureForm.LINE_4_HORISONTAL);
        list.Add(Enums.FigureForm.LINE_4_VERTICAL);

        list.Add(Enums.FigureForm.LINE_4_VERTICAL);
        list.Add(Enums.FigureForm.LINE_4_HORISONTAL);
        list.Add(Enums.FigureForm.LINE_4_HORISONTAL);

        list.Add(Enums.FigureForm.ANGLE_3_TOP);
        list.Add(Enums.FigureForm.ANGLE_3_BOTTOM);
        list.Add(Enums.FigureForm.ANGLE_3_LEFT);
        list.Add(Enums.FigureForm.ANGLE_3_RIGHT);

        list.Add(Enums.FigureForm.ANGLE_3_TOP);
        list.Add(Enums.FigureForm.ANGLE_3_BOTTOM);
        list.Add(Enums.FigureForm.ANGLE_3_LEFT);
        list.Add(Enums.FigureForm.ANGLE_3_RIGHT);

        list.Add(Enums.FigureForm.ANGLE_4_TOP);
        list.Add(Enums.FigureForm.ANGLE_4_BOTTOM);
        list.Add(Enums.FigureForm.ANGLE_4_LEFT);
        list.Add(Enums.FigureForm.ANGLE_4_RIGHT);

        list.Add(Enums.FigureForm.ANGLE_4_TOP);
        list.Add(Enums.FigureForm.ANGLE_4_BOTTOM);
        list.Add(Enums.FigureForm.ANGLE_4_LEFT);
        list.Add(Enums.FigureForm.ANGLE_4_RIGHT);

        list.Add(Enums.FigureForm.DOT);
        list.Add(Enums.FigureForm.DOT);
        list.Add(Enums.FigureForm.DOT);
        list.Add(Enums.FigureForm.DOT);
        list.Add(Enums.FigureForm.DOT);

        list.Add(Enums.FigureForm.DOT);
        list.Add(Enums.FigureForm.DOT);
        list.Add(Enums.FigureForm.DOT);
        list.Add(Enums.FigureForm.Z_LEFT);
        list.Add(Enums.FigureForm.Z_LEFT);

        list.Add(Enums.FigureForm.Z_TOP);
        list.Add(Enums.FigureForm.Z_TOP);
        list.Add(Enums.FigureForm.Z_LEFT);
        list.Add(Enums.FigureForm.Z_LEFT);

        list.Add(Enums.FigureForm.Z_TOP);
        list.Add(Enums.FigureForm.Z_TOP);

        // Each threshold adds to the ones below it: the bag grows to 75 entries above 200, 79
        // above 400 and 115 above 2000. At score 450, for example, a 2x2 cube has an 8 in 79
        // chance, about 10%.
        if (StaticUserData.score > 200)
        {
            list.Add(Enums.FigureForm.T_TOP);
            list.Add(Enums.FigureForm.T_RIGHT);
            list.Add(Enums.FigureForm.T_LEFT);
            list.Add(Enums.FigureForm.T_BOTTOM);

            list.Add(Enums.FigureForm.T_TOP);
            list.Add(Enums.FigureForm.T_RIGHT);
            list.Add(Enums.FigureForm.T_LEFT);
            list.Add(Enums.FigureForm.T_BOTTOM);

            list.Add(Enums.FigureForm.CUBE_3x3);
            list.Add(Enums.FigureForm.CUBE_3x3);
            list.Add(Enums.FigureForm.CUBE_3x3);
        }
        if (StaticUserData.score > 400)
        {
            list.Add(Enums.FigureForm.X);
            list.Add(Enums.FigureForm.X);
            list.Add(Enums.FigureForm.X);
            list.Add(Enums.FigureForm.X);
        }
        if (StaticUserData.score > 600)
        {
            list.Add(Enums.FigureForm.P_BOTTOM);
            list.Add(Enums.FigureForm.P_LEFT);
            list.Add(Enums.FigureForm.P_RIGHT);
            list.Add(Enums.FigureForm.P_TOP);
        }
        if (StaticUserData.score > 800)
        {
            list.Add(Enums.FigureForm.ANGLE_5_TOP);
            list.Add(Enums.FigureForm.ANGLE_5_LEFT);
            list.Add(Enums.FigureForm.ANGLE_5_RIGHT);
            list.Add(Enums.FigureForm.ANGLE_5_BOTTOM);

            list.Add(Enums.FigureForm.ZIG_BOTTOM);
            list.Add(Enums.FigureForm.ZIG_LEFT);
            list.Add(Enums.FigureForm.ZIG_RIGHT);
            list.Add(Enums.FigureForm.ZIG_TOP);
        }
        if (StaticUserData.score > 1000)
        {
            list.Add(Enums.FigureForm.Z2_LEFT);
            list.Add(Enums.FigureForm.Z2_LEFT);
            list.Add(Enums.FigureForm.Z2_TOP);
            list.Add(Enums.FigureForm.Z2_TOP);
        }
        if (StaticUserData.score > 1200)
        {
            list.Add(Enums.FigureForm.H_TOP);
            list.Add(Enums.FigureForm.H_TOP);
            list.Add(Enums.FigureForm.H_LEFT);
            list.Add(Enums.FigureForm.H_LEFT);
        }
        if (StaticUserData.score > 1400)
        {
            list.Add(Enums.FigureForm.FINGER_1_TOP);
            list.Add(Enums.FigureForm.FINGER_1_BOTTOM);
            list.Add(Enums.FigureForm.FINGER_1_LEFT);
            list.Add(Enums.FigureForm.FINGER_1_RIGHT);
        }
        if (StaticUserData.score > 1600)
        {
            list.Add(Enums.FigureForm.FINGER_2_TOP);
            list.Add(Enums.FigureForm.FINGER_2_BOTTOM);
            list.Add(Enums.FigureForm.FINGER_2_LEFT);
            list.Add(Enums.FigureForm.FINGER_2_RIGHT);
        }
        if (StaticUserData.score > 1800)
        {
            list.Add(Enums.FigureForm.FINGER_3_TOP);
            list.Add(Enums.FigureForm.FINGER_3_BOTTOM);
            list.Add(Enums.FigureForm.FINGER_3_LEFT);
            list.Add(Enums.FigureForm.FINGER_3_RIGHT);
        }
        if (StaticUserData.score > 2000)
        {
            list.Add(Enums.FigureForm.CUBE_7x7_RIGHT);
            list.Add(Enums.FigureForm.CUBE_7x7_RIGHT);
            list.Add(Enums.FigureForm.CUBE_7x7_LEFT);
            list.Add(Enums.FigureForm.CUBE_7x7_LEFT);
        }

        return list;
    }

    /// <summary>
    /// Matches by grid position rather than by reference, using a linear scan, so each lookup costs
    /// up to the length of the list.
    /// </summary>
    bool IsNodePosContineInList(List<Node> _list, Node _el)
    {
        foreach (Node nd in _list)
        {
            if (nd.map_pos_x == _el.map_pos_x && nd.map_pos_y == _el.map_pos_y)
                return true;
        }
        return false;
    }


}
