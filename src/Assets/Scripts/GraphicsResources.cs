using UnityEngine;

public class GraphicsResources : MonoBehaviour
{
    // Спрайты по цвету (индекс - Enums.ColorNode): поля и маленькие для слотов
    public Sprite[] sprites;
    public Sprite[] small_sprites;

    private static GraphicsResources instance;
    public static GraphicsResources GetInstance() { return instance; }

    void Awake()
    {
        instance = this;
    }

    public Sprite GetSpriteByColor(Enums.ColorNode _col)
    {
        return sprites[(int)_col];
    }

    public Sprite GetSmallSpriteByColor(Enums.ColorNode _col)
    {
        return small_sprites[(int)_col];
    }
}
