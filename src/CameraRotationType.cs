/// <summary>
/// 相机旋转方式. CameraOrbit multiplies every rotation step by the value, so neither may be 0.
/// </summary>
public enum CameraRotationType
{
    Inside = 1,     //室内
    Outside = -1    //室外
}
