using UnityEngine;

/// <summary>
/// One undo/redo record of a surface or grout strip, made by TextureController.RecordModePaving.
/// </summary>
public class ModePaving
{
    public string ModeName;           //对象名
    public Vector3 ModeLocalScale;    //缩放
    public Texture ModeTexture;       //贴图
    public string PavingPropertie;    //铺贴属性
    public bool Meshenable;           //是否显示
    public Vector2 Tiling;            //贴图缩放
    public Vector2 Offset;            //贴图偏移
}
