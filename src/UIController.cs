using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Data;

/// <summary>
/// 设计场景的界面总控：模式开关（铺贴/创意/切割/测量、移动、旋转、全景）、撤销还原按钮，
/// 以及异形、组合、拼花、裁切、单品设置、二维码、VR 各窗口的打开和关闭。
/// </summary>
public class UIController : MonoBehaviour
{
    /// <summary>
    /// 单例，Awake 时赋值
    /// </summary>
    public static UIController UIObject;
    /// <summary>
    /// 窗口滑动动画时长（秒）
    /// </summary>
    public float AnimSpeed = 0.3f;
    /// <summary>
    /// 全景开关，打开时不响应铺贴
    /// </summary>
    public Toggle QuanjingBtn;
    /// <summary>
    /// 撤销
    /// </summary>
    public Button ChexiaoBtn;
    /// <summary>
    /// 还原
    /// </summary>
    public Button HuanyuanBtn;
    /// <summary>
    /// 裁切窗口（含转缝 ZhuanFeng/List 和转缝颜色 ZhuanFengColor/List）
    /// </summary>
    public GameObject CutWindows;
    /// <summary>
    /// VR 窗口（VRPanel/AddUser/...）
    /// </summary>
    public GameObject VRGameObject;
    public GameObject IrregularWindows;
    public GameObject CombinationWindows;
    public GameObject PinhuaWindows;
    /// <summary>
    /// 单品设置窗口，子对象 ZhuanFeng 为是否转缝的 Toggle
    /// </summary>
    public GameObject SetCreatWindows;
    public GameObject QRWindows;
    /// <summary>
    /// 各窗口的模型列表：常规、异形、组合花片、转角波打线、拼花
    /// </summary>
    public RectTransform ConventionList;
    public RectTransform IrregularList;
    public RectTransform HuapianList;
    public RectTransform ZjbdxList;
    public RectTransform PinhuaList;
    /// <summary>
    /// 已加载的组合材质包，按文件名缓存，每个只加载一次
    /// </summary>
    public Dictionary<string, AssetBundle> TextureAssetBundles = new Dictionary<string, AssetBundle>();

    void Awake()
    {
        UIObject = this;
    }

    void Start()
    {
        // 还没有铺贴过，撤销和还原都不可用
        ChexiaoBtn.interactable = false;
        HuanyuanBtn.interactable = false;
        CreatModeList(ConventionList, "Convention", GlobeClass.GetConventionImage_Path(), ConventionController.UserConvention.SetConvention);
        CreatModeList(IrregularList, "Irregular", GlobeClass.GetIrregularImage_Path(), IrregularController.UserIrregular.CreatMode);
        CreatModeList(HuapianList, "Combination-huapian", GlobeClass.GetHuapianImage_Path(), CombinationClass.CmbObject.CreatCombinationMode);
        CreatModeList(ZjbdxList, "Combination-zjbdx", GlobeClass.GetZjbdxImage_Path(), CombinationClass.CmbObject.CreatCombinationMode);
        CreatModeList(PinhuaList, "Pinhua", GlobeClass.GetPinhuaImage_Path(), PinhuaController.UserController.CreatPinHua);
        // 房间里的产品热点打开产品页
        ModeStaticClass.ModeClass.Focus_Click += (Btn) => FocusController.Init.FocusShow(Btn.name);
    }

    /// <summary>
    /// 列出用户在模式管理中选中的模型（modelist），按钮名为模型名，点击时加载该模型
    /// </summary>
    void CreatModeList(RectTransform List, string ModeType, string ImagePath, Action<string> Select)
    {
        DataTable dt = UserDataHelper.SelectModeByType(ModeType);
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            GameObject go = Instantiate(Resources.Load("Profers/ModeBtnBase")) as GameObject;
            go.name = dt.Rows[i]["mode_name"].ToString();
            go.transform.SetParent(List, false);
            go.transform.FindChild("Label").GetComponent<Text>().text = go.name;
            go.GetComponent<RawImage>().texture = GlobeClass.LoadTextureByPath(80, 80, ImagePath + "/" + go.name + ".jpg");
            go.GetComponent<ButtonClick>().ButtonOnClick += (Btn) => Select(Btn.name);
        }
    }

    void OnDestroy()
    {
        // 卸载包本身，已取出的材质保留
        foreach (AssetBundle bundle in TextureAssetBundles.Values)
        {
            bundle.Unload(false);
        }
        TextureAssetBundles.Clear();
    }

    #region 模式
    /// <summary>
    /// 产品模式：Toggle 的名字就是 ProductModel 的值（NONE、Creat、Cutting、Measure），关掉当前模式回到 NONE
    /// </summary>
    public void PM_Change(Toggle Tog)
    {
        if (Tog.isOn)
        {
            TextureController.UserTexture.PM = (ProductModel)Enum.Parse(typeof(ProductModel), Tog.name);
        }
        else if (TextureController.UserTexture.PM.ToString() == Tog.name)
        {
            TextureController.UserTexture.PM = ProductModel.NONE;
        }
    }

    /// <summary>
    /// 移动纹理、拼花和单品
    /// </summary>
    public void Move_Change(Toggle Tog)
    {
        TextureController.UserTexture.IsMove = Tog.isOn;
    }

    /// <summary>
    /// 旋转纹理、拼花和单品
    /// </summary>
    public void Rotate_Change(Toggle Tog)
    {
        TextureController.UserTexture.IsRotate = Tog.isOn;
    }
    #endregion

    #region 撤销 还原
    /// <summary>
    /// 撤销最后一次铺贴（只保留一步）
    /// </summary>
    public void Chexiao_Click()
    {
        TextureController.UserTexture.UndoModePaving();
        ChexiaoBtn.interactable = false;
        HuanyuanBtn.interactable = true;
    }

    /// <summary>
    /// 还原被撤销的铺贴
    /// </summary>
    public void Huanyuan_Click()
    {
        TextureController.UserTexture.ReductionModePaving();
        ChexiaoBtn.interactable = true;
        HuanyuanBtn.interactable = false;
    }
    #endregion

    #region 异形
    /// <summary>
    /// 打开（或更新）异形窗口，进入异形铺贴
    /// </summary>
    public void Irregular_Show()
    {
        TextureController.UserTexture.PavingType = PavingMethod.Irregular;
        IrregularWindows.SetActive(true);
        // 切割、测量模式下 SetSelectTexture 不更新异形砖，这里把当前产品放到异形砖上，异形砖随之重置大小
        if (TextureController.UserTexture.PM != ProductModel.NONE && TextureController.UserTexture.SelectTexture != null)
        {
            IrregularController.UserIrregular.SetTexture();
        }
    }

    /// <summary>
    /// 关闭异形窗口，回到常规铺贴
    /// </summary>
    public void Irregular_Canel()
    {
        IrregularWindows.SetActive(false);
        TextureController.UserTexture.PavingType = PavingMethod.Convention;
    }
    #endregion

    #region 组合
    /// <summary>
    /// 打开组合窗口，此后选择的产品换到组合的选中材质上
    /// </summary>
    public void Combination_Show()
    {
        CombinationWindows.SetActive(true);
        CombinationClass.CmbObject.IsChangeTexture = true;
    }

    public void Combination_Canel()
    {
        CombinationWindows.SetActive(false);
        CombinationClass.CmbObject.IsChangeTexture = false;
    }

    /// <summary>
    /// 组合类型：Toggle 的名字 huapian 或 zjbdx
    /// </summary>
    public void CombinationType_Change(Toggle Tog)
    {
        if (Tog.isOn)
        {
            CombinationClass.CmbObject.ClearCombination();
            CombinationClass.CmbObject.Type = (CombinationType)Enum.Parse(typeof(CombinationType), Tog.name);
            // 花片的预览在模型加载后由 CombinationClass 打开；转角波打线的预览面板在这里打开
            CombinationClass.CmbObject.ComBinationObject.gameObject.SetActive(false);
            CombinationClass.CmbObject.ZjBaxPanelObject.gameObject.SetActive(CombinationClass.CmbObject.Type == CombinationType.zjbdx);
        }
    }
    #endregion

    #region 拼花
    /// <summary>
    /// 打开拼花窗口，此后选择的产品换到拼花的选中位置上
    /// </summary>
    public void ShowPinhuaWidows()
    {
        PinhuaWindows.SetActive(true);
        PinhuaController.UserController.IsChangeTexture = true;
    }

    public void Pinhua_Canel()
    {
        PinhuaWindows.SetActive(false);
        PinhuaController.UserController.IsChangeTexture = false;
    }
    #endregion

    #region 单品设置
    /// <summary>
    /// 打开 DragMode.ModeBase 所指单品的设置窗口
    /// </summary>
    public void ShowSetCreatWindows()
    {
        SetCreatWindows.SetActive(true);
        SetCreatWindows.transform.FindChild("ZhuanFeng").GetComponent<Toggle>().isOn = DragMode.ModeBase.IsZhuanFeng;
    }

    /// <summary>
    /// 单品是否转缝
    /// </summary>
    public void SetCreatZhuanFeng_Change(Toggle Tog)
    {
        if (DragMode.ModeBase != null)
        {
            DragMode.ModeBase.IsZhuanFeng = Tog.isOn;
        }
    }

    public void SetCreat_Canel()
    {
        SetCreatWindows.SetActive(false);
    }
    #endregion

    #region 裁切
    /// <summary>
    /// 打开或关闭裁切窗口；打开时裁切当前产品，之后选择的产品也送到裁切窗口
    /// </summary>
    public void Cut_Change(Toggle Tog)
    {
        CutWindows.SetActive(Tog.isOn);
        CutController.UserCut.IsCut = Tog.isOn;
        if (Tog.isOn)
        {
            if (TextureController.UserTexture.SelectTexture != null)
            {
                CutController.UserCut.GetProduct(TextureController.UserTexture.SelectTexture);
            }
        }
        else
        {
            CutController.UserCut.DisMemory();
        }
    }
    #endregion

    #region 二维码
    public void QRShow()
    {
        QRWindows.SetActive(true);
        ScanQRcode.UserQR.StartScanQR();
    }

    public void QRCanel()
    {
        ScanQRcode.UserQR.StopScanQR();
        QRWindows.SetActive(false);
    }
    #endregion

    #region VR
    /// <summary>
    /// 打开或关闭 VR 窗口，打开时获取 VR 用户列表
    /// </summary>
    public void VR_Change(Toggle Tog)
    {
        VRGameObject.SetActive(Tog.isOn);
        if (Tog.isOn)
        {
            VRController.Init.GetUserList();
        }
        else
        {
            VRController.Init.CloseVRList();
        }
    }
    #endregion
}
