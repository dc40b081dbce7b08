namespace App.Printing
{
    using System.Collections.Generic;
    using System.Drawing;
    using s4dtg;

    /// <summary>
    /// Интерфейс отрисовщика примитивов.
    /// </summary>
    public interface IRenderer
    {
        /// <summary>
        /// Отрисовывает примитивы.
        /// </summary>
        /// <param name="primitives">Примитивы для отрисовки.</param>
        /// <param name="graphics">Экранная графика.</param>
        /// <param name="pageSettings">Параметры страницы.</param>
        void Render(ICollection<IChartElement> primitives, Graphics graphics, IViewOptions pageSettings);
    }

    /// <summary>
    /// Интерфейс фабрики отрисовщиков.
    /// </summary>
    public interface IRendererFactory
    {
        /// <summary>
        /// Создаёт отрисовщик.
        /// </summary>
        /// <returns>Отрисовщик.</returns>
        IRenderer CreateRenderer();
    }

    /// <summary>
    /// Интерфейс рисовалки.
    /// </summary>
    internal interface IPainter
    {
        /// <summary>
        /// Отрисовывает кадр.
        /// </summary>
        /// <param name="graphics">Соответствующий экранный контекст.</param>
        void Paint(Graphics graphics);
    }
}
