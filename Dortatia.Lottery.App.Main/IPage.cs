/*
 * Lets a page report whether it needs its data reloaded, and reload it.
 */
namespace Dortatia.Lottery.App
{
    public interface IPage
    {
        void UpdateData();
        bool NeedUpdate { get; set; }
    }
}
