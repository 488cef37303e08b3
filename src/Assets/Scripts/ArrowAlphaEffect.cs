using UnityEngine;

public class ArrowAlphaEffect : MonoBehaviour
{
    SpriteRenderer spr;

    void Awake()
    {
        spr = GetComponent<SpriteRenderer>();
    }

    // Стрелка исчезает и выключается
    void Update()
    {
        spr.color = new Color(1, 1, 1, spr.color.a - Time.deltaTime * 2f);
        if (spr.color.a <= 0)
        {
            spr.color = new Color(1, 1, 1, 1);
            gameObject.SetActive(false);
        }
    }
}
