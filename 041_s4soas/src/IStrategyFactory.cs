/*
 * Maps a SolverKind to the ISearchAlgorithm that carries out that search.
 */
namespace s4soas
{
    public interface IStrategyFactory
    {
        ISearchAlgorithm GetStrategy(SolverKind kind);
    }
}
