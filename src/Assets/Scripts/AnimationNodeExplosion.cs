using UnityEngine;

public class AnimationNodeExplosion : MonoBehaviour
{
    Node node;

    void Awake()
    {
        node = GetComponent<Node>();
    }

    // Взрыв ячейки: она становится пустой
    public void StartExplosionAnimation()
    {
        node.ChangeColor(Enums.ColorNode.NONE);
    }
}
