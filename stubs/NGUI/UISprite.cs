// Stand-in for the NGUI sprite widget: a plain component holding its fill amount.
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public float fillAmount = 1f;
}
