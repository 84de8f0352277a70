namespace Informer.Online.Forms.Interfaces
{
    public interface IAdjustableToContent
    {
        /// <summary>
        /// Receives the measured size of the content so the implementer can resize itself to fit.
        /// </summary>
        void AdjustToContentSize(double contentWidth, double contentHeight);
    }


}
