/*
 * Drives a rotating mask effect on a UISprite. It switches the material taken from the sprite's
 * atlas to the Custom/Mask_Transparent shader, writes default angle, offset and size values into
 * it, then adds 3 to _Angle each frame.
 */
using UnityEngine;

public class CMaskFrame : MonoBehaviour
{
    private const byte C_AngleNum = 3;
    public float Angle;
    public float OffsetX, OffsetY;
    public float Width = 0.15f;
    public float Height = 0.15f;
    public UISprite MainSprite;
    Material MainMaterial;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    void Awake()
    {
        Init();
    }

    void Init()
    {
        MainSprite = gameObject.GetComponent<UISprite>();

        if (MainSprite != null)
        {
            MainMaterial = MainSprite.atlas.spriteMaterial;
        }

        if (MainMaterial != null)
        {
            MainMaterial.shader = Shader.Find("Custom/Mask_Transparent");
        }

        // Called from both Awake and Start, so these defaults overwrite any Inspector values,
        // twice.
        SetDefault();
    }

    void SetDefault()
    {
        Angle = 0.0f;
        OffsetX = 0.5f;
        OffsetY = 0.5f;
        Width = 0.15f;
        Height = 0.15f;
        MainMaterial.SetFloat("_Angle", Angle);
        MainMaterial.SetFloat("_OffsetX", OffsetX);
        MainMaterial.SetFloat("_OffsetY", OffsetY);
        MainMaterial.SetFloat("_Width", Width);
        MainMaterial.SetFloat("_Height", Height);
    }

    // Update is called once per frame
    void Update()
    {
        if (MainSprite)
        {
            Angle += C_AngleNum;
            // Wraps the angle, e.g. 358 + 3 = 361 becomes 1.
            Angle = Angle % 360;
            MainMaterial.SetFloat("_Angle", Angle);

            // Turning the GameObject off and on each frame makes Unity run its components'
            // OnDisable and OnEnable.
            MainSprite.gameObject.SetActive(false);
            MainSprite.gameObject.SetActive(true);
        }
    }
}
