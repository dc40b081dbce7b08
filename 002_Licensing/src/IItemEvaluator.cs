/*
 * Gives the sound source type item flag for a license.
 */
namespace Licensing
{
    internal interface IItemEvaluator
    {
        s4fs.ItemFlag GetSoundSourceType(eaba.License license);
    }
}
