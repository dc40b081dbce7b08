/*
 * Lets each edit state name the state it hands over to.
 */
namespace s4dtd
{
    #region Using Directives


    #endregion

    internal interface IStateSet
    {
        EditState MoveState { get; }

        EditState SelectState { get; }

        ScaleState ScaleState { get; }

    }
}
