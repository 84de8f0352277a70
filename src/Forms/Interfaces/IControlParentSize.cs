using Informer.Online.Forms.Classes;

namespace Informer.Online.Forms.Interfaces
{
    /// <summary>
    /// Lets a window pick its own size from the game client size. A returned value below 1 means
    /// the window has no preference for that dimension.
    /// </summary>
    public interface IControlParentSize
    {
        /// <summary>
        /// Рассчитать желаемую окном ширину и высоту в зависимости от переданных размеров клиентской области
        /// </summary>
        /// <param name="clientWidth">Ширина клиентской игровой части окна L2</param>
        /// <param name="clientHeight">Высота клиентской игровой части окна L2</param>
        /// <returns>
        /// Возвращает кортеж с желаемыми значениями ширины и высоты окна. 
        /// Если какое-то из измерений не важно - передавайте число меньше единицы.
        /// </returns>
        (double width, double height) SizeChangePreview(double clientWidth, double clientHeight);
    }


}
