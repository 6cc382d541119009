/*
 * Selects either a weekly or a monthly period.
 */
namespace Salad
{
    public enum PeriodicMode
    {
        Weekly,
        Monthly
    }
}
