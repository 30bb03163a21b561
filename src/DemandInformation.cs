using UnityEngine;

/// <summary>
/// Holds one demand record with every field as a string, including state and products.
/// </summary>
public struct DemandInformation
{
    /// <summary>
    /// 需求编号
    /// </summary>
    public string Demand_Number;
    /// <summary>
    /// 场景图片
    /// </summary>
    public string Scene_Image;
    /// <summary>
    /// 场景编号
    /// </summary>
    public string Scene_Number;
    /// <summary>
    /// 场景风格
    /// </summary>
    public string Scene_Style;
    /// <summary>
    /// 输入的项目
    /// </summary>
    public string PutInThePosition;
    /// <summary>
    /// 输入的信息
    /// </summary>
    public string PutInThePositionInformation;
    /// <summary>
    /// 状态
    /// </summary>
    public string State;
    /// <summary>
    /// 产品
    /// </summary>
    public string Products;

    /// <summary>
    /// The arguments map to the fields in declaration order, so swapping two arguments of the same
    /// type compiles without error and silently mixes up fields.
    /// </summary>
    public DemandInformation(string demand_number, string scene_image, string scene_number, string scene_style, string putintheposition, string putinthepositioninformation, string state,string products)
    {
        Demand_Number = demand_number;
        Scene_Image = scene_image;
        Scene_Number = scene_number;
        Scene_Style = scene_style;
        PutInThePosition = putintheposition;
        PutInThePositionInformation = putinthepositioninformation;
        State = state;
        Products = products;
    }
}
