/*
 * Shows a live camera preview, decodes QR codes from it on a background thread, and then acts on
 * the first code read. StartScanQR loads the product XML if needed and starts Launch, which waits
 * for the first camera frame before starting DecodeQR. Each Update copies the current frame into
 * Picturecolor for the thread, animates the scan line, and starts ScanQRComplete once ResultText
 * is set. ScanQRComplete stops scanning and then either loads a product texture or opens the text
 * as a URL. It ends with QRCanel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using ZXing;

public class ScanQRcode :MonoBehaviour
{
    private WebCamTexture CameraTexture;

    /// <summary>
    /// Runs DecodeQR, which ends when ScanQRState turns false or a code is read.
    /// </summary>
    private Thread qrThread;

    public RawImage DisplayPicture;

    /// <summary>
    /// The preview's rotation captured in Start; Update applies the camera's rotation angle on top
    /// of it each frame, so the turns do not build up.
    /// </summary>
    [NonSerialized]
    public UnityEngine.Quaternion baseRotation;

    /// <summary>
    /// The latest frame, written by Update on the main thread and read by the decode thread; while
    /// it is null, no decode is attempted.
    /// </summary>
    private Color32[] Picturecolor;

    private sbyte[] picData;

    private int W, H, x, y, z;

    private BarcodeReader QR;

    [NonSerialized]
    public bool ScanQRState = false;

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static ScanQRcode UserQR;

    [NonSerialized]
    public string ResultText = string.Empty;

    /// <summary>
    /// The scan line moves down at LineSpeed per second and jumps back to 0 once it drops below
    /// LineMoveHeight.
    /// </summary>
    public RectTransform Line;
    public float LineSpeed;
    public float LineMoveHeight;

    void Awake() {
        UserQR = this;
    }

    void Start() {
        baseRotation = DisplayPicture.GetComponent<RectTransform>().rotation;
        Line.gameObject.SetActive(false);
    }

    void OnDestroy() {
        StopScanQR();
        DisplayPicture.texture = null;
    }

    /// <summary>
    /// 开始扫描
    /// </summary>
    public void StartScanQR() {
        if (DisplayPicture != null) {
            // Loaded once and shared through GlobeClass; ScanQRComplete looks up scanned ids in
            // these nodes.
            if (GlobeClass.ProductNodes == null) {
                XmlDocument doc = new XmlDocument();
                doc.Load(GlobeClass.GetXml_Path() + "/products_content.xml");
                GlobeClass.ProductNodes = doc.SelectSingleNode("note").ChildNodes;
            }
            StartCoroutine(Launch());
        }
    }

    /// <summary>
    /// 开启摄像头
    /// </summary>
    /// <returns></returns>
    IEnumerator Launch() {
        if (CameraTexture == null) {
            // StopScanQR clears CameraTexture, so each new scan creates a new camera texture that
            // requests 600x600 at 30 fps.
            CameraTexture = new WebCamTexture(600, 600);
            CameraTexture.anisoLevel = 16;
            CameraTexture.requestedFPS = 30;
        }

        //开启视频
        CameraTexture.Play();

        while (true) {
            //成功开启摄像头
            if (CameraTexture.didUpdateThisFrame) {
                // Width, height and mirroring are valid only once a frame has arrived, so the
                // decode thread starts here and the loop ends.
                if (!ScanQRState) {
                    //修正方向
                    // Flips the preview vertically when the camera feed is mirrored.
                    DisplayPicture.GetComponent<RectTransform>().localScale = new Vector3(1, CameraTexture.videoVerticallyMirrored ? -1 : 1, 1);

                    W = CameraTexture.width;
                    H = CameraTexture.height;
                    // A code the last scan's thread read after it was cancelled is not this scan's.
                    ResultText = string.Empty;
                    ScanQRState = true;
                    Line.gameObject.SetActive(true);

                    qrThread = new Thread(DecodeQR);
                    qrThread.Start();
                    break;
                }
            }
            // Checks once per frame until the camera delivers a frame.
            yield return 0;
        }
    }

    void DecodeQR() {
        while (ScanQRState) {
            if (Picturecolor != null) {
                try {
                    if (QR == null) {
                        QR = new BarcodeReader();
                        QR.AutoRotate = false;
                        QR.TryHarder = false;
                    }
                    // A failed decode throws into the empty catch below, and the loop retries with
                    // whatever frame Update has stored since.
                    ResultText = QR.Decode(Picturecolor, W, H).Text;
                    if (!string.IsNullOrEmpty(ResultText)) {
                        break;
                    }
                } catch {

                }
            }
        }
    }

    void Update() {
        if (ScanQRState) {
            Picturecolor = CameraTexture.GetPixels32();

            DisplayPicture.texture = CameraTexture;
            DisplayPicture.GetComponent<RectTransform>().rotation = baseRotation * Quaternion.AngleAxis(CameraTexture.videoRotationAngle, UnityEngine.Vector3.forward);


            Line.anchoredPosition = new Vector2(0, Line.anchoredPosition.y - Time.deltaTime * LineSpeed);

            if (Line.anchoredPosition.y < LineMoveHeight) {
                Line.anchoredPosition = new Vector2(0, 0);
            }

            if (!string.IsNullOrEmpty(ResultText)) {
                // This starts only once per result, because ScanQRComplete calls StopScanQR before
                // its first yield, and that clears ResultText and ScanQRState.
                StartCoroutine(ScanQRComplete(ResultText));
            }
        } else {
            Line.anchoredPosition = new Vector2(0, 0);
        }
    }

    /// <summary>
    /// 停止扫描
    /// </summary>
    public void StopScanQR() {
        // The guard makes repeated calls, including the one from OnDestroy, do nothing after the
        // first; clearing ScanQRState ends the decode loop.
        if (ScanQRState) {
            ScanQRState = false;
            ResultText = string.Empty;
            CameraTexture.Stop();
            CameraTexture = null;
            DisplayPicture.texture = null;
            Line.gameObject.SetActive(false);
            Picturecolor = null;

            // Lets Unity release textures that are no longer referenced once the camera texture is
            // dropped.
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// 扫描结束
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    IEnumerator ScanQRComplete(string text) {
        StopScanQR();

        yield return 0;

        // Only http links on app.lanredex.com are treated as products; https links and any other
        // text go to OpenURL.
        if (IsProductLink(text)) {

            string product_id = GlobeClass.GetUrlParameter(text, "id");

            // An empty id skips all loading, and the coroutine goes straight to QRCanel.
            if (product_id != string.Empty) {
                //判断是否已经有对应的产品ID
                string ImagePath = string.Empty;
                foreach (XmlNode TemNode in GlobeClass.ProductNodes) {
                    if (TemNode.Attributes["cid"].Value.Trim() == product_id.Trim()) {
                        // A cid match means the product's image is already on disk, named by its
                        // puthumb attribute.
                        ImagePath = "file://" + GlobeClass.GetProduct_Path() + "/" + TemNode.Attributes["puthumb"].Value;
                        break;
                    }
                }
                //不存在图片文件
                if (ImagePath == string.Empty) {
                    UguiWaitingBox.Show("下载中...");
                    // With no local match, the scanned link is requested with an extra query
                    // parameter, and the reply text is used as the image path to load next.
                    using (WWW LoadTexture = new WWW(text + "&type=lanredex")) {
                        yield return LoadTexture;
                        if (string.IsNullOrEmpty(LoadTexture.error)) {
                            ImagePath = LoadTexture.text;
                        } else {
                            UguiWaitingBox.Close();
                            UguiMessageBox.Show("提示", "下载文件失败，文件可能不存在");

                        }
                    }
                } else {
                    UguiWaitingBox.Show("加载中...");
                }
                if (ImagePath != string.Empty) {
                    using (WWW LoadTexture = new WWW(ImagePath)) {
                        yield return LoadTexture;
                        UguiWaitingBox.Close();
                        if (string.IsNullOrEmpty(LoadTexture.error)) {
                            int w = LoadTexture.texture.width;
                            int h = LoadTexture.texture.height;
                            TextureController.UserTexture.SelectTextureName = string.Empty;
                            TextureController.UserTexture.SetSelectTexture(GlobeClass.ApplyTextureByTexture(LoadTexture.texture), w, h);

                            // Irregular paving in measure mode opens the area tool directly, but
                            // only for the public product type; other modes just report that the
                            // product is ready.
                            if (TextureController.UserTexture.PavingType == PavingMethod.Irregular && TextureController.UserTexture.PM == ProductModel.Measure) {
                                //直接开测量面积
                                if (LoadProduct.LoadProductObject.ProductType == "public") {
                                    UIController.UIObject.Irregular_Show();
                                }
                            } else {
                                UguiMessageBox.Show("提示", "产品加载完毕，您可以直接点击铺贴位置进行铺贴！", UguiMessageButtonStyle.Ok);
                            }
                        } else {
                            UguiMessageBox.Show("提示", "产品加载失败");
                        }
                    }
                } else {
                    UguiWaitingBox.Close();
                    UguiMessageBox.Show("提示", "找不到对应产品 ");
                }
            }
        } else {
            UnityEngine.Application.OpenURL(text);
        }
        // Reached on every path, including failed downloads and unknown products, after the
        // loading steps finish.
        UIController.UIObject.QRCanel();
    }

    private static bool IsProductLink(string text) {
        Uri uri;
        if (!Uri.TryCreate(text, UriKind.Absolute, out uri)) {
            return false;
        }
        return uri.Scheme == Uri.UriSchemeHttp
            && string.Equals(uri.Host, "app.lanredex.com", StringComparison.OrdinalIgnoreCase);
    }
}
