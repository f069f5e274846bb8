namespace Obsalin
{
    public partial class FrmEvisosComUySetting : Sunny.UI.UIEditForm
    {
    }
}
