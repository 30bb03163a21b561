/*
 * Saves the current room design into a plan folder and rebuilds a design from such a folder. A
 * save starts at SavePlan_Click, which runs the SavePlan coroutine only when IsUseProduct finds a
 * product in use. SavePlan hides UI, captures the screen to SceneImage.jpg, then CreatPlanXml
 * writes paving.xml through CreatMaterialDetailed, plus plan.xml with texture images beside it,
 * and the plan is passed to UserDataHelper and DemandController. A restore starts from Start,
 * using the static IsLoadPlan and LoadPlanName, or from RestorePlan; the LoadPlan coroutine reads
 * plan.xml element by element and applies each one to the scene. Both directions read and change
 * shared state of other controllers: the children under ModeStaticClass.ModeClass's parent,
 * CutController's zhuanfeng indices, TextureController's ZFScaleList and Index, and
 * PinhuaController's single PinhuaMode. The element names, attribute names and number formats that
 * CreatPlanXml writes must match what LoadPlan parses.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.UI;
using System.Xml.Xsl;
using System.Globalization;

public class PlanController : MonoBehaviour
{
    /// <summary>
    /// Set together with LoadPlanName before this scene starts. Start restores only when this is
    /// true and the name is not empty, then resets both, so one request gives one restore.
    /// </summary>
    public static bool IsLoadPlan = false;

    /// <summary>
    /// Deactivated at the start of SavePlan so that it does not appear in the captured
    /// SceneImage.jpg.
    /// </summary>
    public GameObject WindowsUI;

    /// <summary>
    /// Folder name of the plan to restore, relative to GlobeClass.GetUserPlan_Path(); RestorePlan
    /// prefixes that root, the same root SavePlan creates folders under.
    /// </summary>
    public static string LoadPlanName;

    /// <summary>
    /// Holds the first PlanController whose Awake runs, so other code can reach it without a scene
    /// lookup.
    /// </summary>
    public static PlanController UserPlan;

    private static Dictionary<string, int> PinhuaSplit;
    private static Dictionary<string, int> PinhuaSplit2;

    // Use this for initialization
    private void Awake()
    {
        // A later instance leaves the existing reference alone. If the registered object has been
        // destroyed, Unity's overloaded == null test is true again and the next Awake takes its
        // place.
        if (UserPlan == null)
        {
            UserPlan = this;
        }
    }

    void Start()
    {
        // Both conditions must hold. The restore is a coroutine, so the flags below are cleared as
        // soon as it starts, not when it finishes; the actual loading then runs over the following
        // frames.
        if (IsLoadPlan&&LoadPlanName != string.Empty)
        {
            RestorePlan(LoadPlanName);
            IsLoadPlan = false;
            LoadPlanName = string.Empty;
        }
    }

    /// <summary>
    /// 生成方案数据的XML文件
    /// </summary>
    /// <param name="Dirpath">保存的目标文件夹路径</param>
    public void CreatPlanXml(string Dirpath)
    {
        // Every output of a save lands in this one folder: plan.xml, paving.xml, the screenshot
        // and one image per saved texture. Per-object image files are named after the child
        // object, so each child's name decides its file name.
        string PlanPath = Dirpath + "/plan.xml";
        // paving.xml is written first. It reads the same scene objects as the code below but does
        // not depend on anything plan.xml contains.
        CreatMaterialDetailed(Dirpath);
        // The literal word "content" is a placeholder. The Replace at the end swaps it for the generated child
        // elements, so this template must contain it exactly once.
        string planXmlText = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
    + "<note>"
    + "<scenenumber psbparent='" + PSBLoadProduct.ParentName + "'>" + Application.loadedLevelName + "</scenenumber>"
    + "content</note>";

        // Collects the child elements in the order LoadPlan will apply them: the version, the
        // zfset indices, one element per matching child, the texture index, then the pinhua.
        // LoadPlan reads element 1 as the version, so version must stay directly after
        // scenenumber.
        string xmlTemp = string.Empty;

        //添加版本号
        xmlTemp += "\n<version content='3.0'/>";

        //保存转缝索引
        xmlTemp += "<xml type='zfset' index='" + CutController.UserCut.ZhuanfengIndex + "' colorindex='" + CutController.UserCut.ZhuanfengColorIndex + "'/>";

        //保存材质
        Transform ModeGroup = ModeStaticClass.ModeClass.transform.parent;
        // Walks the direct children of ModeClass's parent. Each child is classified only by its
        // layer; children on any other layer are not written and LoadPlan leaves them untouched.
        for (int i = 0; i < ModeGroup.childCount; i++)
        {
            GameObject ModeChild = ModeGroup.GetChild(i).gameObject;
            // House-layer children: the current main texture is baked to a JPG named after the
            // child, and tiling, offset and the shader's _Thta float are written with invariant
            // culture so LoadPlan's float.Parse with the same culture reads them back; for example
            // a tiling of 0.5 is always written "0.5", never "0,5".
            if (ModeChild.layer == LayerMask.NameToLayer("House"))
            {
                Material mt = ModeChild.GetComponent<MeshRenderer>().material;
                // A null main texture gives a null texture here, so EncodeToJPG below throws
                // inside the try and only a log line results.
                Texture2D texture = (Texture2D)mt.mainTexture;
                Vector2 tiling = new Vector2(mt.mainTextureScale.x, mt.mainTextureScale.y);
                Vector2 offset = new Vector2(mt.mainTextureOffset.x, mt.mainTextureOffset.y);
                float angle = mt.GetFloat("_Thta");
                // Encoding needs a CPU-readable texture. Any exception is only logged; the child
                // then gets neither an image nor an element, and LoadPlan leaves that object as
                // the scene already has it.
                try
                {
                    byte[] JPGByte = texture.EncodeToJPG();//将贴图写成JPG
                    // An empty byte array writes no file and adds no element.
                    if (JPGByte.Length > 0)
                    {
                        File.WriteAllBytes(Dirpath + "/" + ModeChild.name + ".jpg", JPGByte);
                        // productname carries the texture's own name, which LoadPlan puts back
                        // onto the loaded texture. CreatMaterialDetailed and IsUseProduct parse
                        // that same name by its '@' and '$' separators, so it has to survive the
                        // round trip unchanged.
                        xmlTemp += "\n<xml modename='" + ModeChild.name + "' type='zhuan' texturename='" + ModeChild.name + ".jpg' productname='" + texture.name + "' tiling='" + tiling.x.ToString(CultureInfo.InvariantCulture) + "," + tiling.y.ToString(CultureInfo.InvariantCulture) + "' offset='" + offset.x.ToString(CultureInfo.InvariantCulture) + "," + offset.y.ToString(CultureInfo.InvariantCulture) + "' angle='" + angle.ToString(CultureInfo.InvariantCulture) + "'/>";
                    }
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }
            else if (ModeChild.layer == LayerMask.NameToLayer("ZhuanFeng"))
            {
                Material mt = ModeChild.GetComponent<MeshRenderer>().material;
                // Both indices come from CutController, not from this object, so every zhuanfeng
                // element in one plan carries the same pair; the same pair is also written in the
                // zfset element.
                string textureIndex = CutController.UserCut.ZhuanfengIndex.ToString();
                string colorIndex = CutController.UserCut.ZhuanfengColorIndex.ToString();
                Vector2 tiling = new Vector2(mt.mainTextureScale.x, mt.mainTextureScale.y);
                Vector2 offset = new Vector2(mt.mainTextureOffset.x, mt.mainTextureOffset.y);
                float angle = mt.GetFloat("_Thta");
                // A bool concatenates as "True" or "False", and bool.Parse in LoadPlan accepts
                // both.
                bool Meshenable = ModeChild.GetComponent<MeshRenderer>().enabled;
                Vector2 ZFScale = new Vector2(1, 1);
                // Objects without an entry in ZFScaleList are written with 1,1, which is also the
                // value LoadPlan uses when a plan has no zfscale attribute.
                if (TextureController.UserTexture.ZFScaleList.Contains(ModeChild.name))
                {
                    ZFScale = (Vector2)TextureController.UserTexture.ZFScaleList[ModeChild.name];
                }
                xmlTemp += "\n<xml modename='" + ModeChild.name + "' type='zhuanfeng' meshenable='" + Meshenable + "' textureindex='" + textureIndex + "' colorindex='" + colorIndex + "' tiling='" + tiling.x.ToString(CultureInfo.InvariantCulture) + "," + tiling.y.ToString(CultureInfo.InvariantCulture) + "' offset='" + offset.x.ToString(CultureInfo.InvariantCulture) + "," + offset.y.ToString(CultureInfo.InvariantCulture) + "' angle='" + angle.ToString(CultureInfo.InvariantCulture) + "' zfscale='" + ZFScale.x.ToString(CultureInfo.InvariantCulture) + "," + ZFScale.y.ToString(CultureInfo.InvariantCulture) + "'/>";
            }
            else if (ModeChild.layer == LayerMask.NameToLayer("Pinhua"))
            {
                // The material sits on the child named "Zhuan"; the ProductModeBase objects
                // LoadPlan creates have that same child, which is where the texture goes back.
                Material mt = ModeChild.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material;
                Texture2D texture = (Texture2D)mt.mainTexture;
                Vector3 position = ModeChild.transform.localPosition;
                Vector3 rotation = ModeChild.transform.localRotation.eulerAngles;
                Vector3 scale = ModeChild.transform.localScale;

                // DragMode supplies per-object values (IsZhuanFeng, ZFColorIndex, ZFIndex), unlike
                // the shared CutController indices used for ZhuanFeng-layer children.
                DragMode draguse = ModeChild.GetComponent<DragMode>();

                try
                {
                    // The encoding follows the texture format: RGB24 goes to JPG, while ARGB32 or
                    // RGBA32 goes to PNG so the alpha channel is kept. Any other format writes no
                    // file and no element for this child.
                    if (texture.format == TextureFormat.RGB24)
                    {
                        byte[] JPGByte = texture.EncodeToJPG();//将贴图写成JPG
                        if (JPGByte.Length > 0)
                        {
                            File.WriteAllBytes(Dirpath + "/" + ModeChild.name + ".jpg", JPGByte);
                            // Position uses four decimals and rotation and scale three, each
                            // wrapped as "(x, y, z)"; for example position (1.5, 0, -2) is written
                            // "(1.5000, 0.0000, -2.0000)". LoadPlan hands this text to
                            // GlobeClass.StringToVector3.
                            xmlTemp += "\n<xml modename='" + ModeChild.name + "' type='housepinhua' texturename='" + ModeChild.name + ".jpg' productname='" + texture.name + "' position='" + string.Format(CultureInfo.InvariantCulture, "({0:0.0000}, {1:0.0000}, {2:0.0000})", position.x, position.y, position.z) + "' rotation='" + string.Format(CultureInfo.InvariantCulture, "({0:0.000}, {1:0.000}, {2:0.000})", rotation.x, rotation.y, rotation.z) + "' scale='" + string.Format(CultureInfo.InvariantCulture, "({0:0.000}, {1:0.000}, {2:0.000})", scale.x, scale.y, scale.z) + "' iszhuanfeng='" + draguse.IsZhuanFeng + "' zfcolorindex='" + draguse.ZFColorIndex + "' zfindex='" + draguse.ZFIndex + "'/>";
                        }
                    }
                    else if (texture.format == TextureFormat.ARGB32 || texture.format == TextureFormat.RGBA32)
                    {
                        byte[] PNGByte = texture.EncodeToPNG();//将贴图写成PNG
                        if (PNGByte.Length > 0)
                        {
                            File.WriteAllBytes(Dirpath + "/" + ModeChild.name + ".png", PNGByte);
                            xmlTemp += "\n<xml modename='" + ModeChild.name + "' type='housepinhua' texturename='" + ModeChild.name + ".png' productname='" + texture.name + "' position='" + string.Format(CultureInfo.InvariantCulture, "({0:0.0000}, {1:0.0000}, {2:0.0000})", position.x, position.y, position.z) + "' rotation='" + string.Format(CultureInfo.InvariantCulture, "({0:0.000}, {1:0.000}, {2:0.000})", rotation.x, rotation.y, rotation.z) + "' scale='" + string.Format(CultureInfo.InvariantCulture, "({0:0.000}, {1:0.000}, {2:0.000})", scale.x, scale.y, scale.z) + "' iszhuanfeng='" + draguse.IsZhuanFeng + "' zfcolorindex='" + draguse.ZFColorIndex + "' zfindex='" + draguse.ZFIndex + "'/>";
                        }
                    }

                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }
        }

        // LoadPlan parses this value with int.Parse into TextureController.UserTexture.Index.
        xmlTemp += "\n<xml type='index' value='" + TextureController.UserTexture.Index + "'/>";

        // At most one pinhua is saved, the one PinhuaController holds. The case is chosen by the
        // object's name; LoadPlan uses the same name to choose which asset bundle to load.
        if (PinhuaController.UserController.PinhuaMode != null)
        {
            GameObject Mode = PinhuaController.UserController.PinhuaMode;
            switch (Mode.name)
            {
                // ph01 has three texture slots. A slot is written only if its texture name
                // contains neither "Irregular" nor "Default". A skipped slot leaves its attribute
                // out, and LoadPlan then keeps the texture that comes with the bundle.
                case "ph01":
                    PinhuaChildPosition PinhuaChild01 = Mode.GetComponent<PinhuaChildPosition>();
                    string ChildTexturePath = string.Empty;

                    if (IsUseTextrue(PinhuaChild01.Zhuanjiao.name))
                    {
                        // Fixed file names are enough because only one pinhua is written per plan.
                        File.WriteAllBytes(Dirpath + "/Zhuanjiao.jpg", PinhuaChild01.Zhuanjiao.EncodeToJPG());
                        ChildTexturePath += " zhuanjiao='Zhuanjiao.jpg' zjproductname='" + PinhuaChild01.Zhuanjiao.name + "'";
                    }
                    if (IsUseTextrue(PinhuaChild01.Bodaxian.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Bodaxian.jpg", PinhuaChild01.Bodaxian.EncodeToJPG());
                        ChildTexturePath += " bodaxian='Bodaxian.jpg' bdxproductname='" + PinhuaChild01.Bodaxian.name + "'";
                    }
                    if (IsUseTextrue(PinhuaChild01.Huapian.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Huapian.jpg", PinhuaChild01.Huapian.EncodeToJPG());
                        ChildTexturePath += " huapian='Huapian.jpg' hpproductname='" + PinhuaChild01.Huapian.name + "'";
                    }

                    // Width and height come from the component's w and h, and position and
                    // rotation from the world transform; LoadPlan writes them back to the world
                    // transform, not to local values.
                    float PinhuaChildAngle = PinhuaChild01.Angle;
                    Vector2 PinhuaChildSize = new Vector2(PinhuaChild01.w, PinhuaChild01.h);
                    Vector3 PinhuaChildPos = Mode.transform.position;
                    Vector3 PinhuaChildRotation = new Vector3(Mode.transform.rotation.eulerAngles.x, Mode.transform.rotation.eulerAngles.y, Mode.transform.rotation.eulerAngles.z);

                    // The zhuanfeng indices written here are again CutController's shared pair;
                    // LoadPlan uses them to set PinhuaController's Zhuanfeng texture and
                    // ZhuanfengColor. The angle keeps three decimals, so 12.34567 is written as
                    // "12.346".
                    xmlTemp += "\n<xml modename='" + Mode.name + "' type='pinhua' dazhuancut='" + PinhuaController.UserController.DaZhuanBoDaXian
                        + "' zhuanfengindex='" + CutController.UserCut.ZhuanfengIndex
                        + "' zhuanfengcolorindex='" + CutController.UserCut.ZhuanfengColorIndex
                        + "'" + ChildTexturePath + " size='" + PinhuaChildSize.x.ToString(CultureInfo.InvariantCulture) + ","
                        + PinhuaChildSize.y.ToString(CultureInfo.InvariantCulture) + "' position='" + PinhuaChildPos.x.ToString(CultureInfo.InvariantCulture) + ","
                        + PinhuaChildPos.y.ToString(CultureInfo.InvariantCulture) + "," + PinhuaChildPos.z.ToString(CultureInfo.InvariantCulture)
                        + "' rotation='" + PinhuaChildRotation.x.ToString(CultureInfo.InvariantCulture) + "," + PinhuaChildRotation.y.ToString(CultureInfo.InvariantCulture) + "," + PinhuaChildRotation.z.ToString(CultureInfo.InvariantCulture) + "' angle='" + PinhuaChildAngle.ToString("0.000", CultureInfo.InvariantCulture) + "'/>";

                    break;
                // ph02 follows the ph01 layout with a fourth slot, Bodaxian2, saved as
                // Bodaxian2.jpg with a bdx2productname attribute.
                case "ph02":
                    Pinhua2ChildPosition PinhuaChild02 = Mode.GetComponent<Pinhua2ChildPosition>();
                    string ChildTextureString = string.Empty;

                    if (IsUseTextrue(PinhuaChild02.Zhuanjiao.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Zhuanjiao.jpg", PinhuaChild02.Zhuanjiao.EncodeToJPG());
                        ChildTextureString += " zhuanjiao='Zhuanjiao.jpg' " + " zjproductname='" + PinhuaChild02.Zhuanjiao.name + "'";
                    }
                    if (IsUseTextrue(PinhuaChild02.Bodaxian.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Bodaxian.jpg", PinhuaChild02.Bodaxian.EncodeToJPG());
                        ChildTextureString += " bodaxian='Bodaxian.jpg' " + " bdxproductname='" + PinhuaChild02.Bodaxian.name + "'";
                    }
                    if (IsUseTextrue(PinhuaChild02.Bodaxian2.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Bodaxian2.jpg", PinhuaChild02.Bodaxian2.EncodeToJPG());
                        ChildTextureString += " bodaxian2='Bodaxian2.jpg'" + " bdx2productname='" + PinhuaChild02.Bodaxian2.name + "'";
                    }
                    if (IsUseTextrue(PinhuaChild02.Huapian.name))
                    {
                        File.WriteAllBytes(Dirpath + "/Huapian.jpg", PinhuaChild02.Huapian.EncodeToJPG());
                        ChildTextureString += " huapian='Huapian.jpg' " + " hpproductname='" + PinhuaChild02.Huapian.name + "'";
                    }
                    float PinhuaChildAngleX = PinhuaChild02.Angle;
                    Vector2 PinhuaChildSizeX = new Vector2(PinhuaChild02.w, PinhuaChild02.h);
                    Vector3 PinhuaChildPositionX = Mode.transform.position;
                    Vector3 PinhuaChildRotationX = new Vector3(Mode.transform.rotation.eulerAngles.x, Mode.transform.rotation.eulerAngles.y, Mode.transform.rotation.eulerAngles.z);

                    xmlTemp += "\n<xml modename='" + Mode.name + "' type='pinhua' dazhuancut='" + PinhuaController.UserController.DaZhuanBoDaXian
                        + "' zhuanfengindex='" + CutController.UserCut.ZhuanfengIndex
                        + "' zhuanfengcolorindex='" + CutController.UserCut.ZhuanfengColorIndex
                        + "'" + ChildTextureString + " size='" + PinhuaChildSizeX.x.ToString(CultureInfo.InvariantCulture) + ","
                        + PinhuaChildSizeX.y.ToString(CultureInfo.InvariantCulture) + "' position='" + PinhuaChildPositionX.x.ToString(CultureInfo.InvariantCulture) + ","
                        + PinhuaChildPositionX.y.ToString(CultureInfo.InvariantCulture) + "," + PinhuaChildPositionX.z.ToString(CultureInfo.InvariantCulture)
                        + "' rotation='" + PinhuaChildRotationX.x.ToString(CultureInfo.InvariantCulture) + "," + PinhuaChildRotationX.y.ToString(CultureInfo.InvariantCulture) + "," + PinhuaChildRotationX.z.ToString(CultureInfo.InvariantCulture) + "' angle='" + PinhuaChildAngleX.ToString("0.000", CultureInfo.InvariantCulture) + "'/>";

                    break;

                // Any other name is treated as a single-mesh pinhua. Only materials whose shader
                // is "Unlit/Texture" are considered, and each saved one is keyed by its material
                // index.
                default:
                    //自定义拼花
                    string textureString = string.Empty;
                    for (int i = 0; i < Mode.GetComponent<MeshRenderer>().materials.Length; i++)
                    {
                        if (Mode.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture")
                        {
                            // Material 2, for example, becomes texture-2='texture-2.jpg' plus
                            // productname2. LoadPlan matches the images back by that same index,
                            // so the material order of the prefab must stay the same between save
                            // and load.
                            if (IsUseTextrue(Mode.GetComponent<MeshRenderer>().materials[i].mainTexture.name))
                            {
                                // The texture passes through GlobeClass.ApplyTextureByTexture
                                // before JPG encoding; the file name repeats the material index.
                                File.WriteAllBytes(Dirpath + "/texture-" + i.ToString() + ".jpg", GlobeClass.ApplyTextureByTexture((Mode.GetComponent<MeshRenderer>().materials[i].mainTexture as Texture2D)).EncodeToJPG());
                                textureString += " texture-" + i.ToString() + "='texture-" + i.ToString() + ".jpg'" + " productname" + i.ToString() + "='" + Mode.GetComponent<MeshRenderer>().materials[i].mainTexture.name + "'";
                            }

                        }
                    }

                    // This kind stores one size value, the PinhuaMonomer Diameter, instead of
                    // width and height, and it carries no zhuanfeng settings.
                    float pinhuacSize = Mode.GetComponent<PinhuaMonomer>().Diameter;
                    Vector3 pinhuacPosition = Mode.transform.position;
                    Vector3 pinhuacRotation = new Vector3(Mode.transform.rotation.eulerAngles.x, Mode.transform.rotation.eulerAngles.y, Mode.transform.rotation.eulerAngles.z);

                    xmlTemp += "\n<xml modename='" + Mode.name + "' type='pinhua'" + textureString + " size='" + pinhuacSize.ToString(CultureInfo.InvariantCulture) + "' position='" + pinhuacPosition.x.ToString(CultureInfo.InvariantCulture) + ","
                        + pinhuacPosition.y.ToString(CultureInfo.InvariantCulture) + "," + pinhuacPosition.z.ToString(CultureInfo.InvariantCulture)
                        + "' rotation='" + pinhuacRotation.x.ToString(CultureInfo.InvariantCulture) + "," + pinhuacRotation.y.ToString(CultureInfo.InvariantCulture) + "," + pinhuacRotation.z.ToString(CultureInfo.InvariantCulture) + "'/>";


                    break;
            }
        }

        // Replace makes a single pass over the template. The "content" attribute inside the
        // inserted version element is therefore not replaced again.
        planXmlText = planXmlText.Replace("content", xmlTemp);
        // WriteAllText replaces any existing plan.xml in the folder and writes UTF-8 without a
        // byte order mark, which matches the declared encoding.
        File.WriteAllText(PlanPath, planXmlText);
    }

    /// <summary>
    /// 整理方案的用料情况
    /// </summary>
    /// <param name="DirPath"></param>
    private void CreatMaterialDetailed(string DirPath)
    {
        // Builds paving.xml, a list of the products each object uses. It contains one element per
        // House-layer child whose texture name starts with one of five categories, one per
        // Pinhua-layer child with a named texture, and one for the current pinhua.
        string xmlTemp = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
    + "<note>content</note>";
        string pavingXmlText = string.Empty;

        Transform ModeGroup = ModeStaticClass.ModeClass.transform.parent;
        for (int i = 0; i < ModeGroup.childCount; i++)
        {
            GameObject ModeChild = ModeGroup.GetChild(i).gameObject;
            if (ModeChild.layer == LayerMask.NameToLayer("House"))
            {
                // Texture names are read as category@number@products; for example "常规铺贴@2@P1$P2"
                // gives pavingname 常规铺贴, pavingnum 2 and productnames "P1$P2". A name that matches
                // a category must have at least three '@' parts for the indexing below.
                string[] textureNameList = ModeChild.GetComponent<MeshRenderer>().material.mainTexture.name.Split(new char[] { '@' });
                if (textureNameList[0] == "不规则铺贴" || textureNameList[0] == "组合铺贴" || textureNameList[0] == "常规铺贴" || textureNameList[0] == "背景墙" || textureNameList[0] == "腰线")
                {
                    pavingXmlText += "\n<xml objectname='" + ModeChild.name + "' pavingname='" + textureNameList[0] + "' pavingnum='" + textureNameList[1] + "' productnames='" + textureNameList[2] + "'/>";

                }
            }
            else if (ModeChild.layer == LayerMask.NameToLayer("Pinhua"))
            {
                // Pinhua-layer children are always listed with pavingname 创意 and an empty
                // pavingnum, using the raw name of the texture on their "Zhuan" child.
                string textureName = (ModeChild.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture).name;
                if (textureName != string.Empty)
                {
                    pavingXmlText += "\n<xml objectname='" + ModeChild.name + "' pavingname='创意' pavingnum='' productnames='" + textureName + "'/>";
                }
            }
        }
        // The pinhua is classified here by PinhuaTypeObject.Type, not by its object name as in
        // CreatPlanXml; both must agree for the two files to describe the same slots.
        if (PinhuaController.UserController.PinhuaMode != null)
        {
            GameObject Mode = PinhuaController.UserController.PinhuaMode;
            string productNames = string.Empty;
            string pavingname = string.Empty;
            // Collects product names from each texture slot. A name containing 组合铺贴 contributes
            // the '$'-separated entries of its third '@' part; for example "组合铺贴@1@A$$DefaultB"
            // adds only A, because IsNotDefaultTextrue drops the empty entry and the one
            // containing "Default". Duplicate names are kept.
            ArrayList NameList = new ArrayList();
            switch (Mode.GetComponent<PinhuaTypeObject>().Type)
            {
                case PinhuaType.oneBodaxian:
                    if (Mode.GetComponent<PinhuaChildPosition>().Zhuanjiao.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<PinhuaChildPosition>().Zhuanjiao.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int j = 0; j < nameS.Length; j++)
                        {
                            if (IsNotDefaultTextrue(nameS[j]))
                            {
                                NameList.Add(nameS[j]);
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<PinhuaChildPosition>().Zhuanjiao.name))
                    {
                        NameList.Add(Mode.GetComponent<PinhuaChildPosition>().Zhuanjiao.name);
                    }

                    if (Mode.GetComponent<PinhuaChildPosition>().Bodaxian.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<PinhuaChildPosition>().Bodaxian.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int j = 0; j < nameS.Length; j++)
                        {
                            if (IsNotDefaultTextrue(nameS[j]))
                            {
                                NameList.Add(nameS[j]);
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<PinhuaChildPosition>().Bodaxian.name))
                    {
                        NameList.Add(Mode.GetComponent<PinhuaChildPosition>().Bodaxian.name);
                    }

                    if (Mode.GetComponent<PinhuaChildPosition>().Huapian.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<PinhuaChildPosition>().Huapian.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int j = 0; j < nameS.Length; j++)
                        {
                            if (IsNotDefaultTextrue(nameS[j]))
                            {
                                NameList.Add(nameS[j]);
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<PinhuaChildPosition>().Huapian.name))
                    {
                        NameList.Add(Mode.GetComponent<PinhuaChildPosition>().Huapian.name);
                    }
                    break;
                case PinhuaType.twoBodaxian:
                    if (Mode.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int j = 0; j < nameS.Length; j++)
                        {
                            if (IsNotDefaultTextrue(nameS[j]))
                            {
                                NameList.Add(nameS[j]);
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name))
                    {
                        NameList.Add(Mode.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name);
                    }

                    if (Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int j = 0; j < nameS.Length; j++)
                        {
                            if (IsNotDefaultTextrue(nameS[j]))
                            {
                                NameList.Add(nameS[j]);
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian.name))
                    {
                        NameList.Add(Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian.name);
                    }

                    // For Bodaxian2 the default test comes first; when it passes, a combination
                    // name is split as for the other slots and any other name is added as it is.
                    if (IsNotDefaultTextrue(Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name))
                    {
                        if (Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name.Contains("组合铺贴"))
                        {
                            string[] nameS = Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                            for (int j = 0; j < nameS.Length; j++)
                            {
                                if (IsNotDefaultTextrue(nameS[j]))
                                {
                                    NameList.Add(nameS[j]);
                                }
                            }
                        }
                        else
                        {
                            NameList.Add(Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name);
                        }
                    }

                    if (Mode.GetComponent<Pinhua2ChildPosition>().Huapian.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<Pinhua2ChildPosition>().Huapian.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int j = 0; j < nameS.Length; j++)
                        {
                            if (IsNotDefaultTextrue(nameS[j]))
                            {
                                NameList.Add(nameS[j]);
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<Pinhua2ChildPosition>().Huapian.name))
                    {
                        NameList.Add(Mode.GetComponent<Pinhua2ChildPosition>().Huapian.name);
                    }

                    break;
                // Only materials with the "Unlit/Texture" shader count, the same filter
                // CreatPlanXml uses when saving the images.
                case PinhuaType.monomer:
                    for (int i = 0; i < Mode.GetComponent<MeshRenderer>().materials.Length; i++)
                    {
                        if (Mode.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture")
                        {
                            if (Mode.GetComponent<MeshRenderer>().materials[i].mainTexture.name.Contains("组合铺贴"))
                            {
                                string[] nameS = Mode.GetComponent<MeshRenderer>().materials[i].mainTexture.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                                for (int j = 0; j < nameS.Length; j++)
                                {
                                    if (IsNotDefaultTextrue(nameS[j]))
                                    {
                                        NameList.Add(nameS[j]);
                                    }
                                }
                            }
                            else if (IsNotDefaultTextrue(Mode.GetComponent<MeshRenderer>().materials[i].mainTexture.name))
                            {
                                NameList.Add(Mode.GetComponent<MeshRenderer>().materials[i].mainTexture.name);
                            }
                        }

                    }
                    break;
            }

            // Names are joined with '$'; for example [A, B, C] becomes "A$B$C". An empty list
            // gives an empty productnames attribute, but the pinhua element is still written.
            for (int i = 0; i < NameList.Count; i++)
            {
                if (i == 0)
                {
                    productNames += NameList[i].ToString();
                }
                else
                {
                    productNames += "$" + NameList[i].ToString();
                }
            }
            // For the pinhua, pavingnum holds the pinhua object's name, for example ph01.
            pavingXmlText += "\n<xml objectname='Pinhua' pavingname='拼花' pavingnum='"
                 + Mode.name + "'  productnames='" + productNames + "'/>";
        }


        // Same single-pass placeholder replacement as in CreatPlanXml.
        xmlTemp = xmlTemp.Replace("content", pavingXmlText);
        File.WriteAllText(DirPath + "/paving.xml", xmlTemp);
    }
    /// <summary>
    /// Returns false for names containing "Irregular" or "Default", using an ordinal,
    /// case-sensitive test, and true for everything else, the empty name included. CreatPlanXml
    /// uses it to decide which pinhua textures get an image file.
    /// </summary>
    private bool IsUseTextrue(string name)
    {
        if (name.Contains("Irregular") || name.Contains("Default"))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// The same test as IsUseTextrue, with the empty name also rejected. Splitting on '$' can yield
    /// empty entries, for example "A$$B", and those must not count as products.
    /// </summary>
    private bool IsNotDefaultTextrue(string name)
    {
        if (name.Contains("Irregular") || name.Contains("Default") || name == string.Empty)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true at the first usable product, scanning in the same order as
    /// CreatMaterialDetailed: House-layer children with a category name and at least one
    /// non-default entry, any Pinhua-layer child, then the current pinhua's slots. False means only
    /// default textures are in use, and SavePlan_Click then refuses to save.
    /// </summary>
    private bool IsUseProduct()
    {
        bool Flag = false;
        Transform ModeGroup = ModeStaticClass.ModeClass.transform.parent;
        for (int i = 0; i < ModeGroup.childCount; i++)
        {
            GameObject ModeChild = ModeGroup.GetChild(i).gameObject;
            if (ModeChild.layer == LayerMask.NameToLayer("House"))
            {
                string[] textureNameList = ModeChild.GetComponent<MeshRenderer>().material.mainTexture.name.Split(new char[] { '@' });
                if (textureNameList[0] == "不规则铺贴" || textureNameList[0] == "组合铺贴" || textureNameList[0] == "常规铺贴" || textureNameList[0] == "背景墙" || textureNameList[0] == "腰线")
                {
                    // Each non-default entry of the third part counts; for example
                    // "组合铺贴@1@Default$P1" rejects Default and returns true on P1.
                    for (int j = 0; j < textureNameList[2].Split(new char[] { '$' }).Length; j++)
                    {
                        if (IsNotDefaultTextrue(textureNameList[2].Split(new char[] { '$' })[j]))
                        {
                            Flag = true;
                            return Flag;
                        }
                    }
                }
            }
            else if (ModeChild.layer == LayerMask.NameToLayer("Pinhua"))
            {
                Flag = true;
                return Flag;
            }
        }
        // The slot checks mirror CreatMaterialDetailed, but they return at the first usable name
        // instead of collecting all of them.
        if (PinhuaController.UserController.PinhuaMode != null)
        {
            GameObject Mode = PinhuaController.UserController.PinhuaMode;
            switch (Mode.GetComponent<PinhuaTypeObject>().Type)
            {
                case PinhuaType.oneBodaxian:
                    if (Mode.GetComponent<PinhuaChildPosition>().Zhuanjiao.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<PinhuaChildPosition>().Zhuanjiao.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int i = 0; i < nameS.Length; i++)
                        {
                            if (IsNotDefaultTextrue(nameS[i]))
                            {
                                Flag = true;
                                return Flag;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<PinhuaChildPosition>().Zhuanjiao.name))
                    {
                        Flag = true;
                        return Flag;
                    }

                    if (Mode.GetComponent<PinhuaChildPosition>().Bodaxian.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<PinhuaChildPosition>().Bodaxian.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int i = 0; i < nameS.Length; i++)
                        {
                            if (IsNotDefaultTextrue(nameS[i]))
                            {
                                Flag = true;
                                return Flag;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<PinhuaChildPosition>().Bodaxian.name))
                    {
                        Flag = true;
                        return Flag;
                    }

                    if (Mode.GetComponent<PinhuaChildPosition>().Huapian.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<PinhuaChildPosition>().Huapian.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int i = 0; i < nameS.Length; i++)
                        {
                            if (IsNotDefaultTextrue(nameS[i]))
                            {
                                Flag = true;
                                return Flag;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<PinhuaChildPosition>().Huapian.name))
                    {
                        Flag = true;
                        return Flag;
                    }
                    break;
                case PinhuaType.twoBodaxian:
                    if (Mode.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int i = 0; i < nameS.Length; i++)
                        {
                            if (IsNotDefaultTextrue(nameS[i]))
                            {
                                Flag = true;
                                return Flag;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name))
                    {
                        Flag = true;
                        return Flag;
                    }

                    if (Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int i = 0; i < nameS.Length; i++)
                        {
                            if (IsNotDefaultTextrue(nameS[i]))
                            {
                                Flag = true;
                                return Flag;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian.name))
                    {
                        Flag = true;
                        return Flag;
                    }

                    // Bodaxian2 uses the same combination-then-default test as the other slots.
                    if (Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int i = 0; i < nameS.Length; i++)
                        {
                            if (IsNotDefaultTextrue(nameS[i]))
                            {
                                Flag = true;
                                return Flag;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name))
                    {
                        Flag = true;
                        return Flag;
                    }

                    if (Mode.GetComponent<Pinhua2ChildPosition>().Huapian.name.Contains("组合铺贴"))
                    {
                        string[] nameS = Mode.GetComponent<Pinhua2ChildPosition>().Huapian.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                        for (int i = 0; i < nameS.Length; i++)
                        {
                            if (IsNotDefaultTextrue(nameS[i]))
                            {
                                Flag = true;
                                return Flag;
                            }
                        }
                    }
                    else if (IsNotDefaultTextrue(Mode.GetComponent<Pinhua2ChildPosition>().Huapian.name))
                    {
                        Flag = true;
                        return Flag;
                    }
                    break;
                case PinhuaType.monomer:
                    for (int i = 0; i < Mode.GetComponent<MeshRenderer>().materials.Length; i++)
                    {
                        if (Mode.GetComponent<MeshRenderer>().materials[i].shader.name == "Unlit/Texture")
                        {
                            if (Mode.GetComponent<MeshRenderer>().materials[i].mainTexture.name.Contains("组合铺贴"))
                            {
                                string[] nameS = Mode.GetComponent<MeshRenderer>().materials[i].mainTexture.name.Split(new char[] { '@' })[2].Split(new char[] { '$' });
                                for (int j = 0; j < nameS.Length; j++)
                                {
                                    if (IsNotDefaultTextrue(nameS[j]))
                                    {
                                        Flag = true;
                                        return Flag;
                                    }
                                }
                            }
                            else if (IsNotDefaultTextrue(Mode.GetComponent<MeshRenderer>().materials[i].mainTexture.name))
                            {
                                Flag = true;
                                return Flag;
                            }
                        }

                    }
                    break;
            }
        }
        return Flag;
    }

    /// <summary>
    /// 保存方案按钮
    /// </summary>
    public void SavePlan_Click()
    {
        // The save goes ahead only when at least one product is in use; otherwise a message box is
        // shown and nothing is written.
        if (IsUseProduct())
        {
            StartCoroutine(SavePlan());
        }
        else
        {
            UguiMessageBox.Show("提示", "必须使用一种产品才可以保存方案", UguiMessageButtonStyle.Ok);
        }
    }
    /// <summary>
    /// 保存方案的控制逻辑
    /// </summary>
    /// <returns></returns>
    private IEnumerator SavePlan()
    {
        // The UI window and, when visible, the location object are hidden before the frame ends,
        // so that the screenshot shows the scene without them.
        WindowsUI.SetActive(false);
        // Remembers whether the location object was showing, so it is shown again only if it was
        // visible before the save.
        bool LocationShow = false;
        if (ModeStaticClass.ModeClass.LocationObject != null)
        {
            LocationShow = ModeStaticClass.ModeClass.LocationObject.activeSelf;
        }

        if (LocationShow)
        {
            ModeStaticClass.ModeClass.LocationObject.SetActive(false);
        }
        // ReadPixels has to run after rendering; waiting for the end of the frame gives a frame
        // rendered without the hidden objects.
        yield return new WaitForEndOfFrame();

        DateTime time = DateTime.Now;
        // The folder name is the scene name followed by GlobeClass.MD5Encrypt of the current time
        // in the default DateTime text. Two saves whose time texts are equal map to the same
        // folder, which the next lines delete and recreate.
        string PlanName = Application.loadedLevelName + GlobeClass.MD5Encrypt(time.ToString());
        string Dirpath = GlobeClass.GetUserPlan_Path() + "/" + PlanName;
        if (Directory.Exists(Dirpath))
        {
            Directory.Delete(Dirpath, true);
        }
        Directory.CreateDirectory(Dirpath);

        //保存图片
        int Texturewidth = Screen.width;
        int Textureheight = Screen.height;

        // Captures the whole screen as RGB24 without mipmaps from the active render target, then
        // stores it as a JPG at quality 90.
        Texture2D changeedTexture = new Texture2D(Texturewidth, Textureheight, TextureFormat.RGB24, false);
        changeedTexture.ReadPixels(new Rect(0, 0, Texturewidth, Textureheight), 0, 0, false);
        File.WriteAllBytes(Dirpath + "/SceneImage.jpg", changeedTexture.EncodeToJPG(90));

        // Restores the location object only when it was visible before; the screenshot has already
        // been read at this point.
        if (LocationShow)
        {
            ModeStaticClass.ModeClass.LocationObject.SetActive(true);
        }

        // The data files are written after the screenshot and into the folder just created;
        // CreatPlanXml also writes paving.xml and the texture images.
        CreatPlanXml(Dirpath);
        // The stored time text uses the "yyyy-MM-dd HH:mm" format, with a 24-hour clock. The
        // folder name comes from DateTime.ToString() instead, so the two strings differ.
        UserDataHelper.InsertPlan(PlanName, Application.loadedLevelName, time.ToString("yyyy-MM-dd HH:mm"));

        // Hands the new plan's name, scene and folder to DemandController once every file exists.
        DemandController.UserDemand.SetDemand(PlanName, Application.loadedLevelName, Dirpath);
    }

    /// <summary>
    /// 清空列表
    /// </summary>
    /// <param name="List">要清空的列表</param>
    private void ClearList(RectTransform List)
    {
        // Destroy is deferred until the end of the frame, so the children stay in place and
        // indexing by i reaches all of them; DetachChildren then unparents them at once so
        // childCount reads zero immediately.
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        // Releases assets that nothing references any more, such as textures of the destroyed
        // items; the call runs asynchronously.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 根据指定的方案文件夹名称恢复一套方案
    /// </summary>
    /// <param name="PlanName">要恢复的方案文件夹名称</param>
    public void RestorePlan(string PlanName)
    {
        // The plan folder is resolved under the user plan directory, the same root SavePlan
        // creates folders under.
        StartCoroutine(LoadPlan(GlobeClass.GetUserPlan_Path() + "/" + PlanName));
    }
    /// <summary>
    /// 加载一套方案
    /// </summary>
    /// <param name="dirpath">要加载的方案目录</param>
    /// <returns></returns>
    private IEnumerator LoadPlan(string dirpath)
    {
        // The waiting box stays up for the whole restore; each of the three outcome branches at
        // the end closes it.
        UguiWaitingBox.Show("加载中...");
        WWW LoadXml = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/plan.xml"));
        yield return LoadXml;
        if (string.IsNullOrEmpty(LoadXml.error))
        {
            XmlDocument XDT = new XmlDocument();
            XDT.LoadXml(LoadXml.text);
            // Children of the root note element, in document order. CreatPlanXml puts scenenumber
            // at index 0 and version at index 1, and XmlDocument drops whitespace-only text
            // between elements by default, so the newlines in the saved file do not add nodes.
            XmlNodeList pavnodes = XDT.SelectSingleNode("note").ChildNodes;
            // Only version 3.0 plans are restored. Anything else shows a message and leaves the
            // scene unchanged.
            if (pavnodes[1].Name == "version" && pavnodes[1].Attributes["content"].Value == "3.0")
            {
                //PSB父文件夹名
                if (pavnodes[0].Attributes["psbparent"] != null)
                {
                    // psbparent is optional; a plan without it keeps the current
                    // PSBLoadProduct.ParentName.
                    PSBLoadProduct.ParentName = pavnodes[0].Attributes["psbparent"].Value;
                }

                // ZFScaleList is rebuilt from the plan's zhuanfeng elements below, so entries from
                // the current scene do not carry over.
                TextureController.UserTexture.ZFScaleList.Clear();
                Transform ModeParent = ModeStaticClass.ModeClass.transform.parent;
                // Children whose name contains "Product" are removed before saved objects are
                // recreated. Destroy takes effect at the end of the frame, so indexing by i still
                // visits each child.
                for (int i = 0; i < ModeParent.childCount; i++)
                {
                    if (ModeParent.GetChild(i).name.Contains("Product"))
                    {
                        Destroy(ModeParent.GetChild(i).gameObject);
                    }
                }

                // Elements are applied in file order, so the zfset toggles are switched on before
                // any zhuanfeng element is read. Each file load yields, so the restore spreads
                // over several frames.
                foreach (XmlNode xmlNode in pavnodes)
                {
                    #region 加载转缝设置
                    // The Name check comes first, so scenenumber and version, which have no type
                    // attribute, are skipped before that attribute is read. The saved indices
                    // select toggles by child name under the cut window's lists, and setting isOn
                    // raises each toggle's onValueChanged event.
                    if (xmlNode.Name == "xml" && xmlNode.Attributes["type"].Value == "zfset")
                    {
                        UIController.UIObject.CutWindows.transform.FindChild("ZhuanFeng/List/" + xmlNode.Attributes["index"].Value).GetComponent<Toggle>().isOn = true;
                        UIController.UIObject.CutWindows.transform.FindChild("ZhuanFengColor/List/" + xmlNode.Attributes["colorindex"].Value).GetComponent<Toggle>().isOn = true;
                    }
                    #endregion

                    #region  加载背景墙 、地面等材质
                    if (xmlNode.Name == "xml" && xmlNode.Attributes["type"].Value == "zhuan")
                    {
                        // The target is found by the saved name among the same children that
                        // CreatPlanXml walked.
                        GameObject Zhuan = ModeStaticClass.ModeClass.gameObject.transform.parent.FindChild(xmlNode.Attributes["modename"].Value).gameObject;
                        using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + xmlNode.Attributes["texturename"].Value)))
                        {
                            yield return LoadTexture;
                            if (string.IsNullOrEmpty(LoadTexture.error))
                            {
                                // The loaded texture replaces the material's, then gets its saved
                                // product name back, so a later save and the paving summary see
                                // the same name as before.
                                Zhuan.GetComponent<MeshRenderer>().material.mainTexture = GlobeClass.ApplyTextureOfMips(LoadTexture.texture);
                                Zhuan.GetComponent<MeshRenderer>().material.mainTexture.name = xmlNode.Attributes["productname"].Value;
                                // Values were written with invariant culture and are parsed the
                                // same way; for example tiling "2,1.5" splits on the comma into 2
                                // and 1.5.
                                string[] tilingText = xmlNode.Attributes["tiling"].Value.Split(new char[] { ',' });
                                Vector2 tiling = new Vector2(float.Parse(tilingText[0], CultureInfo.InvariantCulture), float.Parse(tilingText[1], CultureInfo.InvariantCulture));
                                string[] offsetText = xmlNode.Attributes["offset"].Value.Split(new char[] { ',' });
                                Vector2 offset = new Vector2(float.Parse(offsetText[0], CultureInfo.InvariantCulture), float.Parse(offsetText[1], CultureInfo.InvariantCulture));
                                float angle = float.Parse(xmlNode.Attributes["angle"].Value, CultureInfo.InvariantCulture);
                                Zhuan.GetComponent<MeshRenderer>().material.mainTextureOffset = offset;
                                Zhuan.GetComponent<MeshRenderer>().material.mainTextureScale = tiling;
                                Zhuan.GetComponent<MeshRenderer>().material.SetFloat("_Thta", angle);
                            }
                            else
                            {
                                // On a load error the message is shown and this object keeps its
                                // current texture.
                                UguiMessageBox.Show("提示", LoadTexture.error, UguiMessageButtonStyle.Ok);
                            }
                        }
                    }
                    #endregion

                    #region 加载转缝
                    if (xmlNode.Name == "xml" && xmlNode.Attributes["type"].Value == "zhuanfeng")
                    {
                        GameObject Zhuanfeng = ModeStaticClass.ModeClass.gameObject.transform.parent.FindChild(xmlNode.Attributes["modename"].Value).gameObject;
                        // Only UnityException is caught here; other exception types from the
                        // parsing leave the coroutine.
                        try
                        {
                            bool Meshenable = bool.Parse(xmlNode.Attributes["meshenable"].Value);

                            if (Meshenable == true)
                            {
                                Zhuanfeng.GetComponent<MeshRenderer>().enabled = true;

                                string[] zftilingText = xmlNode.Attributes["tiling"].Value.Split(new char[] { ',' });
                                Vector2 zftiling = new Vector2(float.Parse(zftilingText[0], CultureInfo.InvariantCulture), float.Parse(zftilingText[1], CultureInfo.InvariantCulture));
                                string[] zfoffsetText = xmlNode.Attributes["offset"].Value.Split(new char[] { ',' });
                                Vector2 zfoffset = new Vector2(float.Parse(zfoffsetText[0], CultureInfo.InvariantCulture), float.Parse(zfoffsetText[1], CultureInfo.InvariantCulture));
                                float zfangle = float.Parse(xmlNode.Attributes["angle"].Value, CultureInfo.InvariantCulture);

                                // The saved indices pick entries from CutController's
                                // ZhuanfengList and ZhuanfengColor, so those lists need the same
                                // order as when the plan was saved.
                                Zhuanfeng.GetComponent<MeshRenderer>().material.mainTexture = CutController.UserCut.ZhuanfengList[int.Parse(xmlNode.Attributes["textureindex"].Value)];
                                Zhuanfeng.GetComponent<MeshRenderer>().material.color = CutController.UserCut.ZhuanfengColor[int.Parse(xmlNode.Attributes["colorindex"].Value)];
                                Zhuanfeng.GetComponent<MeshRenderer>().material.mainTextureOffset = zfoffset;
                                Zhuanfeng.GetComponent<MeshRenderer>().material.mainTextureScale = zftiling;
                                Zhuanfeng.GetComponent<MeshRenderer>().material.SetFloat("_Thta", zfangle);
                                // Only enabled zhuanfeng objects get a ZFScaleList entry; a plan
                                // without zfscale gets 1,1, the same value CreatPlanXml writes for
                                // objects it found no entry for.
                                TextureController.UserTexture.ZFScaleList.Add(Zhuanfeng.name, xmlNode.Attributes["zfscale"] == null ? new Vector2(1, 1) : GlobeClass.StringToVector2(xmlNode.Attributes["zfscale"].Value));
                            }
                            else
                            {
                                // A disabled renderer keeps its current material; only the enabled
                                // flag is restored.
                                Zhuanfeng.GetComponent<MeshRenderer>().enabled = false;
                            }
                        }
                        catch (UnityException e)
                        {
                            UguiMessageBox.Show("提示", e.Message, UguiMessageButtonStyle.Ok);
                        }
                    }
                    #endregion

                    #region  加载房间模型上的贴图
                    // Pinhua-layer children are not looked up but recreated from the
                    // ProductModeBase prefab, one new instance per saved element.
                    if (xmlNode.Name == "xml" && xmlNode.Attributes["type"].Value == "housepinhua")
                    {
                        using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + xmlNode.Attributes["texturename"].Value)))
                        {
                            yield return LoadTexture;
                            if (string.IsNullOrEmpty(LoadTexture.error))
                            {
                                GameObject md = Instantiate(Resources.Load("Profers/ProductModeBase")) as GameObject;
                                md.name = xmlNode.Attributes["modename"].Value;
                                // DragMode gets the per-object values that CreatPlanXml read from
                                // it.
                                md.GetComponent<DragMode>().ZFIndex = int.Parse(xmlNode.Attributes["zfindex"].Value);
                                md.GetComponent<DragMode>().ZFColorIndex = int.Parse(xmlNode.Attributes["zfcolorindex"].Value);
                                md.GetComponent<DragMode>().IsZhuanFeng = bool.Parse(xmlNode.Attributes["iszhuanfeng"].Value);
                                // The parent is set before the local transform values, so they are
                                // applied in the group's space, the space they were saved in.
                                md.transform.SetParent(ModeStaticClass.ModeClass.transform.parent);
                                md.transform.localScale = GlobeClass.StringToVector3(xmlNode.Attributes["scale"].Value);
                                md.transform.localPosition = GlobeClass.StringToVector3(xmlNode.Attributes["position"].Value);
                                md.transform.localRotation = Quaternion.Euler(GlobeClass.StringToVector3(xmlNode.Attributes["rotation"].Value));
                                // This texture is used as loaded, without the
                                // GlobeClass.ApplyTextureOfMips step used for the other textures,
                                // and gets its saved product name back.
                                md.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture = LoadTexture.texture;
                                md.transform.FindChild("Zhuan").GetComponent<MeshRenderer>().material.mainTexture.name = xmlNode.Attributes["productname"].Value;
                            }
                        }
                    }
                    #endregion

                    #region  加载贴图索引
                    if (xmlNode.Name == "xml" && xmlNode.Attributes["type"].Value == "index")
                    {
                        // Restores the value written by the index element.
                        TextureController.UserTexture.Index = int.Parse(xmlNode.Attributes["value"].Value);
                    }
                    #endregion

                    #region 加载拼花
                    // Only one pinhua exists at a time; each branch below destroys the current
                    // PinhuaMode and puts the new object in its place.
                    if (xmlNode.Name == "xml" && xmlNode.Attributes["type"].Value == "pinhua")
                    {
                        if (xmlNode.Attributes["modename"].Value == "ph01")
                        {
                            // ph01 comes from the asset bundle file named ph01 under the asset
                            // bundle path, and the asset inside it has the same name.
                            using (WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() + "/ph01")))
                            {
                                yield return LoadAsset;
                                if (string.IsNullOrEmpty(LoadAsset.error))
                                {

                                    GameObject Mode01 = Instantiate(LoadAsset.assetBundle.LoadAsset("ph01")) as GameObject;
                                    // Kept inactive while its textures and transform are set, then
                                    // activated at the end of this branch.
                                    Mode01.SetActive(false);
                                    // Unload(false) releases the bundle while the instantiated
                                    // object and the assets it already uses stay loaded.
                                    LoadAsset.assetBundle.Unload(false);
                                    Mode01.name = "ph01";
                                    // When a pinhua already exists, the old object is destroyed and
                                    // the new one takes its place.
                                    if (PinhuaController.UserController.PinhuaMode == null)
                                    {
                                        PinhuaController.UserController.PinhuaMode = Mode01;
                                    }
                                    else
                                    {
                                        Destroy(PinhuaController.UserController.PinhuaMode);
                                        PinhuaController.UserController.PinhuaMode = Mode01;
                                    }
                                    // Each slot is loaded only when the plan stored it; otherwise
                                    // the texture from the bundle stays, which matches the slots
                                    // CreatPlanXml skipped as default.
                                    if (xmlNode.Attributes["zhuanjiao"] != null)
                                    {
                                        using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + xmlNode.Attributes["zhuanjiao"].Value)))
                                        {
                                            yield return LoadTexture;
                                            if (string.IsNullOrEmpty(LoadTexture.error))
                                            {
                                                Mode01.GetComponent<PinhuaChildPosition>().Zhuanjiao = GlobeClass.ApplyTextureOfMips(LoadTexture.texture);
                                                Mode01.GetComponent<PinhuaChildPosition>().Zhuanjiao.name = xmlNode.Attributes["zjproductname"].Value;
                                            }
                                        }
                                    }
                                    if (xmlNode.Attributes["bodaxian"] != null)
                                    {
                                        using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + xmlNode.Attributes["bodaxian"].Value)))
                                        {

                                            yield return LoadTexture;
                                            if (string.IsNullOrEmpty(LoadTexture.error))
                                            {
                                                Mode01.GetComponent<PinhuaChildPosition>().Bodaxian = GlobeClass.ApplyTextureOfMips(LoadTexture.texture);
                                                Mode01.GetComponent<PinhuaChildPosition>().Bodaxian.name = xmlNode.Attributes["bdxproductname"].Value;
                                            }
                                        }
                                    }
                                    if (xmlNode.Attributes["huapian"] != null)
                                    {
                                        using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + xmlNode.Attributes["huapian"].Value)))
                                        {
                                            yield return LoadTexture;
                                            if (string.IsNullOrEmpty(LoadTexture.error))
                                            {
                                                Mode01.GetComponent<PinhuaChildPosition>().Huapian = GlobeClass.ApplyTextureOfMips(LoadTexture.texture);
                                                Mode01.GetComponent<PinhuaChildPosition>().Huapian.name = xmlNode.Attributes["hpproductname"].Value;
                                            }
                                        }
                                    }
                                    // The pinhua's DaZhuanBoDaXian flag and its Zhuanfeng texture
                                    // and colour go to PinhuaController, picked by the same list
                                    // indices as the zhuanfeng elements.
                                    PinhuaController.UserController.DaZhuanBoDaXian = bool.Parse(xmlNode.Attributes["dazhuancut"].Value);
                                    PinhuaController.UserController.Zhuanfeng = CutController.UserCut.ZhuanfengList[int.Parse(xmlNode.Attributes["zhuanfengindex"].Value)];
                                    PinhuaController.UserController.ZhuanfengColor = CutController.UserCut.ZhuanfengColor[int.Parse(xmlNode.Attributes["zhuanfengcolorindex"].Value)];

                                    // Position and rotation are world-space values written as
                                    // comma lists; for example "1,0,2.5" gives (1, 0, 2.5).
                                    string[] positionText = xmlNode.Attributes["position"].Value.Split(new char[] { ',' });
                                    Vector3 position = new Vector3(float.Parse(positionText[0], CultureInfo.InvariantCulture), float.Parse(positionText[1], CultureInfo.InvariantCulture), float.Parse(positionText[2], CultureInfo.InvariantCulture));
                                    string[] rotationText = xmlNode.Attributes["rotation"].Value.Split(new char[] { ',' });
                                    Vector3 rotation = new Vector3(float.Parse(rotationText[0], CultureInfo.InvariantCulture), float.Parse(rotationText[1], CultureInfo.InvariantCulture), float.Parse(rotationText[2], CultureInfo.InvariantCulture));
                                    string[] sizeText = xmlNode.Attributes["size"].Value.Split(new char[] { ',' });
                                    Vector2 size = new Vector2(float.Parse(sizeText[0], CultureInfo.InvariantCulture), float.Parse(sizeText[1], CultureInfo.InvariantCulture));

                                    Mode01.transform.position = position;
                                    Mode01.GetComponent<PinhuaChildPosition>().Angle = float.Parse(xmlNode.Attributes["angle"].Value, CultureInfo.InvariantCulture);
                                    Mode01.transform.rotation = Quaternion.Euler(rotation);
                                    Mode01.GetComponent<PinhuaChildPosition>().w = size.x;
                                    Mode01.GetComponent<PinhuaChildPosition>().h = size.y;
                                    // The y scale is always set to 0.001, whatever the plan holds;
                                    // x and z keep the prefab's values.
                                    Mode01.transform.localScale = new Vector3(Mode01.transform.localScale.x, 0.001f, Mode01.transform.localScale.z);

                                    Mode01.SetActive(true);
                                }
                                else
                                {
                                    // A missing or unreadable bundle shows a message and no pinhua
                                    // is created.
                                    UguiMessageBox.Show("提示", "加载拼花模型失败，文件不存在");
                                }
                            }

                        }
                        else if (xmlNode.Attributes["modename"].Value == "ph02")
                        {
                            // Same steps as ph01, using Pinhua2ChildPosition and the extra
                            // bodaxian2 slot.
                            using (WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() + "/ph02")))
                            {
                                yield return LoadAsset;
                                if (string.IsNullOrEmpty(LoadAsset.error))
                                {

                                    GameObject Mode02 = Instantiate(LoadAsset.assetBundle.LoadAsset("ph02")) as GameObject;
                                    LoadAsset.assetBundle.Unload(false);
                                    Mode02.name = "ph02";
                                    if (PinhuaController.UserController.PinhuaMode == null)
                                    {
                                        PinhuaController.UserController.PinhuaMode = Mode02;
                                    }
                                    else
                                    {
                                        Destroy(PinhuaController.UserController.PinhuaMode);
                                        PinhuaController.UserController.PinhuaMode = Mode02;
                                    }
                                    if (xmlNode.Attributes["zhuanjiao"] != null)
                                    {
                                        using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + xmlNode.Attributes["zhuanjiao"].Value)))
                                        {
                                            yield return LoadTexture;
                                            if (string.IsNullOrEmpty(LoadTexture.error))
                                            {
                                                Mode02.GetComponent<Pinhua2ChildPosition>().Zhuanjiao = GlobeClass.ApplyTextureOfMips(LoadTexture.texture);
                                                Mode02.GetComponent<Pinhua2ChildPosition>().Zhuanjiao.name = xmlNode.Attributes["zjproductname"].Value;
                                            }
                                        }
                                    }
                                    if (xmlNode.Attributes["bodaxian"] != null)
                                    {
                                        using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + xmlNode.Attributes["bodaxian"].Value)))
                                        {
                                            yield return LoadTexture;
                                            if (string.IsNullOrEmpty(LoadTexture.error))
                                            {
                                                Mode02.GetComponent<Pinhua2ChildPosition>().Bodaxian = GlobeClass.ApplyTextureOfMips(LoadTexture.texture);
                                                Mode02.GetComponent<Pinhua2ChildPosition>().Bodaxian.name = xmlNode.Attributes["bdxproductname"].Value;
                                            }
                                        }
                                    }
                                    if (xmlNode.Attributes["bodaxian2"] != null)
                                    {
                                        using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + xmlNode.Attributes["bodaxian2"].Value)))
                                        {
                                            yield return LoadTexture;

                                            if (string.IsNullOrEmpty(LoadTexture.error))
                                            {

                                                Mode02.GetComponent<Pinhua2ChildPosition>().Bodaxian2 = GlobeClass.ApplyTextureOfMips(LoadTexture.texture);
                                                Mode02.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name = xmlNode.Attributes["bdx2productname"].Value;
                                            }
                                        }
                                    }
                                    if (xmlNode.Attributes["huapian"] != null)
                                    {
                                        using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + xmlNode.Attributes["huapian"].Value)))
                                        {
                                            yield return LoadTexture;
                                            if (string.IsNullOrEmpty(LoadTexture.error))
                                            {
                                                Mode02.GetComponent<Pinhua2ChildPosition>().Huapian = GlobeClass.ApplyTextureOfMips(LoadTexture.texture);
                                                Mode02.GetComponent<Pinhua2ChildPosition>().Huapian.name = xmlNode.Attributes["hpproductname"].Value;
                                            }
                                        }
                                    }

                                    PinhuaController.UserController.DaZhuanBoDaXian = bool.Parse(xmlNode.Attributes["dazhuancut"].Value);
                                    PinhuaController.UserController.Zhuanfeng = CutController.UserCut.ZhuanfengList[int.Parse(xmlNode.Attributes["zhuanfengindex"].Value)];
                                    PinhuaController.UserController.ZhuanfengColor = CutController.UserCut.ZhuanfengColor[int.Parse(xmlNode.Attributes["zhuanfengcolorindex"].Value)];

                                    string[] positionText = xmlNode.Attributes["position"].Value.Split(new char[] { ',' });
                                    Vector3 position = new Vector3(float.Parse(positionText[0], CultureInfo.InvariantCulture), float.Parse(positionText[1], CultureInfo.InvariantCulture), float.Parse(positionText[2], CultureInfo.InvariantCulture));
                                    string[] rotationText = xmlNode.Attributes["rotation"].Value.Split(new char[] { ',' });
                                    Vector3 rotation = new Vector3(float.Parse(rotationText[0], CultureInfo.InvariantCulture), float.Parse(rotationText[1], CultureInfo.InvariantCulture), float.Parse(rotationText[2], CultureInfo.InvariantCulture));
                                    string[] sizeText = xmlNode.Attributes["size"].Value.Split(new char[] { ',' });
                                    Vector2 size = new Vector2(float.Parse(sizeText[0], CultureInfo.InvariantCulture), float.Parse(sizeText[1], CultureInfo.InvariantCulture));

                                    Mode02.transform.position = position;
                                    Mode02.GetComponent<Pinhua2ChildPosition>().Angle = float.Parse(xmlNode.Attributes["angle"].Value, CultureInfo.InvariantCulture);
                                    Mode02.transform.rotation = Quaternion.Euler(rotation);
                                    Mode02.GetComponent<Pinhua2ChildPosition>().w = size.x;
                                    Mode02.GetComponent<Pinhua2ChildPosition>().h = size.y;
                                    Mode02.transform.localScale = new Vector3(Mode02.transform.localScale.x, 0.001f, Mode02.transform.localScale.z);

                                    Mode02.SetActive(true);
                                }
                                else
                                {
                                    UguiMessageBox.Show("提示", "加载拼花模型失败，文件不存在");
                                }
                            }

                        }
                        else
                        {
                            // Before a custom pinhua is loaded, every bundle file in the
                            // Combination folder that TextureAssetBundles does not already hold is
                            // loaded and kept open under its file name. A bundle that fails to
                            // load is not added, so a later restore tries it again.
                            foreach (FileInfo temp in new DirectoryInfo(GlobeClass.GetAssetBunlde_Path() + "/Combination").GetFiles())
                            {
                                if (!UIController.UIObject.TextureAssetBundles.ContainsKey(temp.Name))
                                {
                                    WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(temp.FullName));
                                    yield return LoadAsset;
                                    if (string.IsNullOrEmpty(LoadAsset.error))
                                    {
                                        UIController.UIObject.TextureAssetBundles.Add(temp.Name, LoadAsset.assetBundle);
                                    }
                                }
                            }

                            // The bundle file and the asset inside it both carry the saved
                            // modename.
                            using (WWW LoadAsset = new WWW("file://" + GlobeClass.EscapeURL(GlobeClass.GetAssetBunlde_Path() + "/" + xmlNode.Attributes["modename"].Value)))
                            {
                                yield return LoadAsset;
                                if (string.IsNullOrEmpty(LoadAsset.error))
                                {

                                    GameObject Modex = Instantiate(LoadAsset.assetBundle.LoadAsset(xmlNode.Attributes["modename"].Value)) as GameObject;
                                    Modex.SetActive(false);
                                    LoadAsset.assetBundle.Unload(false);
                                    Modex.name = xmlNode.Attributes["modename"].Value;
                                    if (PinhuaController.UserController.PinhuaMode == null)
                                    {
                                        PinhuaController.UserController.PinhuaMode = Modex;
                                    }
                                    else
                                    {
                                        Destroy(PinhuaController.UserController.PinhuaMode);
                                        PinhuaController.UserController.PinhuaMode = Modex;
                                    }

                                    // Textures are matched by material index through the texture-i
                                    // and productname-i attributes CreatPlanXml wrote; a material
                                    // without an attribute keeps its bundle texture.
                                    for (int i = 0; i < Modex.GetComponent<MeshRenderer>().materials.Length; i++)
                                    {
                                        if (xmlNode.Attributes["texture-" + i.ToString()] != null)
                                        {
                                            using (WWW LoadTexture = new WWW("file://" + GlobeClass.EscapeURL(dirpath + "/" + xmlNode.Attributes["texture-" + i.ToString()].Value)))
                                            {
                                                yield return LoadTexture;
                                                if (string.IsNullOrEmpty(LoadTexture.error))
                                                {
                                                    Modex.GetComponent<MeshRenderer>().materials[i].mainTexture = GlobeClass.ApplyTextureOfMips(LoadTexture.texture);
                                                    Modex.GetComponent<MeshRenderer>().materials[i].mainTexture.name = xmlNode.Attributes["productname" + i.ToString()].Value;

                                                }

                                            }
                                        }

                                    }

                                    string[] positionText = xmlNode.Attributes["position"].Value.Split(new char[] { ',' });
                                    Vector3 position = new Vector3(float.Parse(positionText[0], CultureInfo.InvariantCulture), float.Parse(positionText[1], CultureInfo.InvariantCulture), float.Parse(positionText[2], CultureInfo.InvariantCulture));
                                    string[] rotationText = xmlNode.Attributes["rotation"].Value.Split(new char[] { ',' });
                                    Vector3 rotation = new Vector3(float.Parse(rotationText[0], CultureInfo.InvariantCulture), float.Parse(rotationText[1], CultureInfo.InvariantCulture), float.Parse(rotationText[2], CultureInfo.InvariantCulture));
                                    // The custom kind stores a single number, restored as the
                                    // PinhuaMonomer Diameter.
                                    float size = float.Parse(xmlNode.Attributes["size"].Value, CultureInfo.InvariantCulture);

                                    Modex.transform.position = position;
                                    Modex.transform.rotation = Quaternion.Euler(rotation);
                                    Modex.GetComponent<PinhuaMonomer>().Diameter = size;
                                    Modex.SetActive(true);
                                }
                                else
                                {
                                    UguiMessageBox.Show("提示", "加载拼花模型失败，文件不存在");
                                }
                            }
                        }
                    }
                    #endregion
                }
                // Releases assets left unreferenced after textures and objects were replaced
                // during the restore.
                Resources.UnloadUnusedAssets();
                UguiWaitingBox.Close();
            }
            else
            {
                UguiWaitingBox.Close();
                // Plans of another version are reported as unusable and nothing in the scene is
                // changed.
                UguiMessageBox.Show("提示", "由于系统功能更新，您当前的方案已经不可用！");
            }
        }
        else
        {
            UguiWaitingBox.Close();
            // plan.xml could not be read; the WWW error text is shown.
            UguiMessageBox.Show("提示", LoadXml.error);
        }
    }
}
