namespace Dortatia.Lottery.App
{
    ///<summary>SSCombWindow 中条件组合逻辑的单选按钮名称</summary>
    public enum ButtonSelectedType
    {
        RadioButton_And,
        RadioButton_LostOne,
        RadioButton_Or,
        RadioButton_One
    }
}
