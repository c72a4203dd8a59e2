/*
 * Two bytes for each paint pixel, bt1 and bt2.
 */
namespace Game.Type
{
    public struct TPaintPixel
    {
        public byte bt1, bt2;  //Png每个像素占4个BYTE
    }
}
