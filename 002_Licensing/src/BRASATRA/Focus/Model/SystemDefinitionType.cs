/*
 * Kinds of system definition, numbered from 1, with Unknown and Invalid at either end.
 */
namespace BRASATRA.Focus.Model
{
    public enum SystemDefinitionType
    {
        Unknown = 1,
        Loudspeaker = 2,
        Linearray = 3,
        Cluster = 4,
        Invalid = 5
    }
}
