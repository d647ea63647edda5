/*
 * Cuts every sprite the game uses out of one atlas texture in Awake and keeps them in static
 * fields. Static getters return them, so readers must run after this Awake. The array getters hand
 * out the shared arrays themselves. Rects are in texture pixels with the origin at the bottom-left
 * corner.
 */
using UnityEngine;

// ゲームスプライト用アトラスから、必要な部品を切り抜いて提供する
public class GameSpriteProvider : MonoBehaviour
{
    // インスペクタ参照 ===========================================

    // 素材用データ
    [SerializeField] private Texture2D itsBaseTexture;

    // 切り抜いた結果になるスプライトデータ
    private static Sprite itsTileBodySprite;
    private static Sprite[] itsTileDigitSprites = new Sprite[10];

    private static Sprite[] itsButtonSprites = new Sprite[32];
    private static Sprite[] itsToggleSprites = new Sprite[2];
    private static Sprite[] itsSliderSprites = new Sprite[3];
    private static Sprite[] itsTabSprites = new Sprite[5];

    private static Sprite itsUiFrameSprite;

    private static Sprite itsDeadendLabelSprite;
    private static Sprite itsWinSizeLabelSprite;
    private static Sprite itsAudioLabelSprite;

    private static Sprite itsPlaneSprite;

    // unity 関数 ==============================================
    void Awake()
    {
        // 切り抜き中心
        var thePivot = new Vector2(0.5f, 0.5f);

        // UI Image用の素材の角Pixel数
        var theBorder = new Vector4(12, 12, 12, 12);

        // PPU（カスタム値で切り取っている）
        float thePPU = 16.0f;
        // Tile sprites use 16 pixels per unit for world-space rendering, and UI sprites use 200.
        float thePPU2 = 200.0f;

        // mesh種別（固定値、別種別で問題発生確認したのでステートメントが必須）
        uint theExtrude = 0;
        SpriteMeshType theMesh = SpriteMeshType.FullRect;

        // タイルパーツ
        itsTileBodySprite = Sprite.Create(itsBaseTexture, new Rect(1, 305, 238, 206), thePivot, thePPU, theExtrude, theMesh);

        // タイル内数字
        for (int i = 0; i < 5; ++i)
        {
            // Digits 0 to 4 come from the row at y 450 and digits 5 to 9 from the row at y 386, in
            // 40-pixel cells on a 44-pixel step. For example, i = 2 starts at x 330 and fills
            // slots 2 and 7.
            var theRect = new Rect(242 + i * 44, 450, 40, 60);
            itsTileDigitSprites[i] = Sprite.Create(itsBaseTexture, theRect, thePivot, thePPU, theExtrude, theMesh);

            theRect = new Rect(242 + i * 44, 386, 40, 60);
            itsTileDigitSprites[i+5] = Sprite.Create(itsBaseTexture, theRect, thePivot, thePPU, theExtrude, theMesh);
        }

        // ボタン用
        for (int i=0; i<8; ++i)
        {
            for (int j = 0; j < 4; j++)
            {
                // Eight columns by four rows of 60-pixel cells on a 64-pixel grid, rows counted
                // downward from y 194. The index i*4+j groups a column's four rows together; for
                // example, i = 1, j = 2 is the rect at (66, 66) and is stored at index 6.
                var theRect = new Rect(2 + i * 64, 194 - j * 64, 60, 60);
                itsButtonSprites[i*4+j] = Sprite.Create(itsBaseTexture, theRect, thePivot, thePPU2, theExtrude, theMesh);
            }
        }

        // スライダー、トグルなど

        // toggle
        itsToggleSprites[0] = Sprite.Create(itsBaseTexture, new Rect(4, 260, 32, 32), thePivot, thePPU2, theExtrude, theMesh);
        itsToggleSprites[1] = Sprite.Create(itsBaseTexture, new Rect(52, 268, 16, 16), thePivot, thePPU2, theExtrude, theMesh);

        // slider
        itsSliderSprites[0] = Sprite.Create(itsBaseTexture, new Rect(82, 258, 36, 36), thePivot, thePPU2, theExtrude, theMesh, theBorder);
        itsSliderSprites[1] = itsSliderSprites[0];
        itsSliderSprites[2] = Sprite.Create(itsBaseTexture, new Rect(124, 260, 32, 32), thePivot, thePPU2, theExtrude, theMesh);

        // tab toggle
        for (int i=0; i<5; ++i)
        {
            // Five 28-pixel tab cells on a 32-pixel step from x 194, also sliced with the 12-pixel
            // border.
            var theRect = new Rect(194 + i * 32, 258, 28, 28);
            itsTabSprites[i] = Sprite.Create(itsBaseTexture, theRect, thePivot, thePPU2, theExtrude, theMesh, theBorder);
        }

        itsUiFrameSprite = Sprite.Create(itsBaseTexture, new Rect(162, 258, 28, 28), thePivot, thePPU2, theExtrude, theMesh, theBorder);

        itsDeadendLabelSprite = Sprite.Create(itsBaseTexture, new Rect(222, 338, 216, 44), thePivot, thePPU2, theExtrude, theMesh);
        itsWinSizeLabelSprite = Sprite.Create(itsBaseTexture, new Rect(242, 306, 216, 28), thePivot, thePPU2, theExtrude, theMesh);
        itsAudioLabelSprite = Sprite.Create(itsBaseTexture, new Rect(402, 274, 56, 28), thePivot, thePPU2, theExtrude, theMesh);

        // The plain sprite is also bordered, so the fader can stretch it over any size.
        itsPlaneSprite = Sprite.Create(itsBaseTexture, new Rect(482, 482, 28, 28), thePivot, thePPU2, theExtrude, theMesh, theBorder);
    }

    // 説明：Get系はpublicで外部に公開している

    // タイルパーツスプライト
    public static Sprite GetTileBody() { return itsTileBodySprite; }

    // タイル内数字スプライト
    public static Sprite[] GetTileDigit() { return itsTileDigitSprites; }

    // 各種ボタンスプライト
    public static Sprite[] GetButtons() { return itsButtonSprites; }

    // 各種スライダー関連スプライト
    public static Sprite[] GetSlider() { return itsSliderSprites; }

    // 各種トグルスプライト
    public static Sprite[] GetToggle() { return itsToggleSprites; }
    public static Sprite[] GetTab() { return itsTabSprites; }

    // 各種図形スプライト
    public static Sprite GetUiFrame() { return itsUiFrameSprite; }

    // 各種テキストスプライト
    public static Sprite GetDeadendLabel() { return itsDeadendLabelSprite; }
    public static Sprite GetWinSizeLabel() { return itsWinSizeLabelSprite; }
    public static Sprite GetAudioLabel() { return itsAudioLabelSprite; }

    // フィルターなどに使用する真っ白なスプライト
    public static Sprite GetPlane() { return itsPlaneSprite; }
}
