namespace cn.sharesdk.unity3d { 
    /// <summary>
    /// 指定用例类对父类的属性或方法是否继承
    /// </summary> 
    public class InheritedValue {

        /// <summary>
        /// 继承配置类
        /// </summary> 
        public InheritedValue() { }

        /// <summary>
        /// 继承 
        /// </summary> 
        public static readonly InheritedValue VALUE = new InheritedValue();
    }
}
