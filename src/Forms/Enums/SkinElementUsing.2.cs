namespace Informer.Online.Forms.Enums
{
    /// <summary>
    /// Says which part of a skinned widget an image element plays when it is drawn. Default leaves
    /// the choice to the window.
    /// </summary>
    public enum SkinElementUsing
    {
        Default = 0, // взять (на усмотрение окна) например соседний виджет покрашенный скином
        Left = 1, // положить, при отрисовке - левая стоповая часть
        Right = 2, // положить, при отрисовке - правая стоповая часть
        HorizontalFill = 3, // положить, при отрисовке - её надо будет расширить по горизонтали 
        VerticalFill = 4, // положить, при отрисовке - её надо будет растянуть по вертикали
        Top = 5,
        Bottom = 6,
        Center = 7,
        CenterHover = 8
    }
}
