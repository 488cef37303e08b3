using System.Collections.Generic;
using UnityEngine;

public class FigurePos
{
    public int x;
    public int y;

    public FigurePos(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
}

// Вариант фигуры из figures.txt
public class FigureVariantStruct
{
    public List<FigurePos> listFP = new List<FigurePos>();
    public int count_rotate_variants;
    public Enums.FigureForm nextRotateForm;
    public Vector2 scaleColl2D;
    public Vector2 position2D;
}
