/*
 * Defines seven named selection modes, from Big through None.
 */
namespace Dortatia
{
    public enum SSSelectState
    {
        Big,
        MinOr,
        OddNumber,
        EvenNumber,
        All,
        OtherSelect,
        /// <summary>
        /// Values count from zero, so None is 6.
        /// </summary>
        None
    }
}
