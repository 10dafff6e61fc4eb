public enum PopupType
{
}
