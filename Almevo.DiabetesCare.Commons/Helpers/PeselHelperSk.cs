namespace Almevo.DiabetesCare.Commons.Helpers
{
    /// <summary>
    /// Slovak birth number: the same rules as the Czech one
    /// </summary>
    public class PeselHelperSk : PeselHelperCz
    {
        public PeselHelperSk(string number) : base(number)
        {
        }
    }
}
