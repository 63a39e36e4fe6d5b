/*
 * The side of the target control on which a tip's lines and text are drawn.
 */
namespace Almevo.DiabetesCare.ShellHome.Help.Enums
{
    public enum HelpTipPosition
    {
        Left, Top, Right, Bottom
    }
}
