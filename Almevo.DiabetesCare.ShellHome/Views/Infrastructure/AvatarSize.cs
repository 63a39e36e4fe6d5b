/*
 * The four size options an avatar view can be chosen with.
 */
namespace Almevo.DiabetesCare.ShellHome.Views.Infrastructure
{
    public enum AvatarSize
    {
        Small, NameSmall, ButtonSmall, Big
    }
}
