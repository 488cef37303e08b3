using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Слот с фигурой: её берут, тащат на поле и поворачивают
public class FigureGroup : MonoBehaviour
{
    public Enums.FigureForm current = Enums.FigureForm.NONE;
    public bool isActive = false;
    public Enums.ColorNode currentColorNode = Enums.ColorNode.BLUE;

    public List<FigurePos> listPosFigureElements = new List<FigurePos>();
    public FigureVariantStruct currentFigureStruct;
    public Enums.FigureForm nextRotateForm = Enums.FigureForm.NONE;

    private float cellSize = 0.48f;
    private float smallCellSize = 0.24f;

    private List<Node> listNodes = new List<Node>();

    Transform tr;
    BoxCollider2D coll;
    Vector3 startPos;

    bool isDrag = false;
    bool isRotate = false;

    void Awake()
    {
        tr = transform;
        coll = GetComponent<BoxCollider2D>();
        startPos = tr.position;
    }

    public void InitFigure(Enums.FigureForm _form)
    {
        ClearForm(false);

        current = _form;
        currentFigureStruct = Generator.GetInstance().mapFigures[_form];
        listPosFigureElements = new List<FigurePos>(currentFigureStruct.listFP);
        nextRotateForm = currentFigureStruct.nextRotateForm;

        coll.size = currentFigureStruct.scaleColl2D;
        coll.offset = currentFigureStruct.position2D;

        foreach (FigurePos fgp in listPosFigureElements)
        {
            Node nd = Instantiate(Generator.GetInstance().node_instance, tr.position, Quaternion.identity).GetComponent<Node>();
            nd.ChangeColorSmall(currentColorNode);
            listNodes.Add(nd);
        }
        isActive = true;
        PlaceNodes();
    }

    public void ClearForm(bool _forget)
    {
        foreach (Node nd in listNodes)
        {
            Destroy(nd.gameObject);
        }
        listNodes.Clear();
        isActive = false;

        if (_forget)
        {
            current = Enums.FigureForm.NONE;
            listPosFigureElements.Clear();
            nextRotateForm = Enums.FigureForm.NONE;
        }
    }

    public bool IsCheck()
    {
        return !isRotate && !isDrag;
    }

    public void RotateAnim(Enums.FigureForm _form)
    {
        StartCoroutine(RotateAnimation(_form));
    }

    IEnumerator RotateAnimation(Enums.FigureForm _form)
    {
        isRotate = true;
        for (float sc = 1f; sc > 0; sc -= Time.deltaTime * 5f)
        {
            foreach (Node nd in listNodes)
            {
                nd.transform.localScale = new Vector3(sc, sc, 1);
            }
            yield return null;
        }

        InitFigure(_form);
        isRotate = false;

        Generator.GetInstance().FinishRotateFigureAnim();
        SaveManager.GetInstance().SM_setFigureReserv(false);
    }

    // В слоте фигура маленькая и по центру, при перетаскивании - в размер поля от якоря
    void PlaceNodes()
    {
        float step = isDrag ? cellSize : smallCellSize;
        float shiftX = isDrag ? 0 : currentFigureStruct.position2D.x;
        float shiftY = isDrag ? 0 : currentFigureStruct.position2D.y;

        for (int i = 0; i < listNodes.Count; i++)
        {
            listNodes[i].transform.position = tr.position + new Vector3((listPosFigureElements[i].x - shiftX) * step, (listPosFigureElements[i].y - shiftY) * step, 0);
        }
    }

    void OnMouseDown()
    {
        if (!isActive || isRotate) return;

        isDrag = true;
        SoundController.GetInstance().PlaySingle(SoundController.SingleType.FIGURE_TAKE);

        foreach (Node nd in listNodes)
        {
            nd.ChangeColor(currentColorNode);
        }
        OnMouseDrag();
    }

    void OnMouseDrag()
    {
        if (!isDrag) return;

        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        tr.position = new Vector3(pos.x, pos.y, startPos.z);
        PlaceNodes();
    }

    void OnMouseUp()
    {
        if (!isDrag) return;

        isDrag = false;
        Generator gen = Generator.GetInstance();

        // ближайшая к якорю ячейка поля
        Vector3 origin = gen.mapNodes[0, 0].transform.position;
        int anchor_x = Mathf.RoundToInt((tr.position.x - origin.x) / cellSize);
        int anchor_y = Mathf.RoundToInt((tr.position.y - origin.y) / cellSize);

        tr.position = startPos;

        foreach (FigurePos fgp in listPosFigureElements)
        {
            int x = anchor_x + fgp.x;
            int y = anchor_y + fgp.y;
            if (x < 0 || x > 9 || y < 0 || y > 9 || gen.mapNodes[x, y].isBusy)
            {
                // не помещается - фигура возвращается в слот
                foreach (Node nd in listNodes)
                {
                    nd.ChangeColorSmall(currentColorNode);
                }
                PlaceNodes();
                return;
            }
        }

        List<FigurePos> listCells = new List<FigurePos>();
        foreach (FigurePos fgp in listPosFigureElements)
        {
            Node nd = gen.mapNodes[anchor_x + fgp.x, anchor_y + fgp.y];
            nd.ChangeColor(currentColorNode);
            nd.isBusy = true;
            listCells.Add(new FigurePos(nd.map_pos_x, nd.map_pos_y));
        }

        SoundController.GetInstance().PlaySingle(SoundController.SingleType.FIGURE_PUT);

        ClearForm(true);
        gen.count_figure_candidate--;
        if (gen.count_figure_candidate == 0)
        {
            gen.GenerateFigureInGame(); // сохраняет слоты сама
        }
        else
        {
            SaveManager.GetInstance().SM_setFigureReserv(false);
        }

        // заполненные строки и столбцы, каждый один раз
        List<FigurePos> listRows = new List<FigurePos>();
        List<FigurePos> listColumns = new List<FigurePos>();
        foreach (FigurePos cell in listCells)
        {
            int complete = gen.ChackLineOrRowComplete(cell.x, cell.y);
            if ((complete & 1) != 0 && !listRows.Exists(r => r.y == cell.y))
            {
                listRows.Add(cell);
            }
            if ((complete & 2) != 0 && !listColumns.Exists(c => c.x == cell.x))
            {
                listColumns.Add(cell);
            }
        }

        if (listRows.Count > 0 || listColumns.Count > 0)
        {
            gen.RowOrLineComplete(listRows, listColumns);
        }
        else
        {
            gen.CheckToGameOver();
        }
    }
}
