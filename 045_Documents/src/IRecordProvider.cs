/*
 * Returns three IBinaryDocument values: primary, secondary and fallback.
 */
namespace Documents
{
    public interface IRecordProvider
    {
        IBinaryDocument Primary();
        IBinaryDocument Secondary();
        IBinaryDocument Fallback();
    }
}
