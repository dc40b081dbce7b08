namespace eaba
{
    /// <summary>
    /// An input of a GLL box type, by its name; a line-array element addresses its inputs and filters by their index.
    /// </summary>
    public class BoxInput : uupg
    {
        public BoxInput(string name)
        {
            Name = name;
        }
    }
}
