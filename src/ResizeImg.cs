/*
 * Turns image bytes into a JPEG thumbnail whose longer side is 120 pixels. The image is decoded
 * from a MemoryStream, and CalculateDimensions scales both sides by the same factor. The picture
 * is then drawn with high-quality bicubic interpolation onto a 24-bit bitmap before it is encoded.
 * Smaller images are enlarged to the same size.
 */
using System.Drawing;
using System.IO;
/// <summary>
/// ResizeImg 的摘要说明
/// </summary>
public class ResizeImg
{
    public static byte[] ResizeImageFile(byte[] imageFile)
    {
        int targetSize = 120;
        using (System.Drawing.Image oldimage = System.Drawing.Image.FromStream(new MemoryStream(imageFile)))
        {
            Size newSize = CalculateDimensions(oldimage.Size, targetSize);

            using (Bitmap newImage = new Bitmap(newSize.Width, newSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                using (Graphics canvas = Graphics.FromImage(newImage))
                {
                    canvas.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    canvas.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    canvas.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                    canvas.DrawImage(oldimage, new Rectangle(new Point(0, 0), newSize));
                    MemoryStream m = new MemoryStream();
                    newImage.Save(m, System.Drawing.Imaging.ImageFormat.Jpeg);
                    return m.ToArray();
                }
            }
        }
    }



    /// <summary>
    /// Example: 400×300 gives 120×90, 300×400 gives 90×120, and a square takes the else branch as
    /// 120×120. The short side is truncated, so 1000×333 gives 120×39.
    /// </summary>
    private static Size CalculateDimensions(Size oldSize, int targetSize)
    {
        Size newSize = new Size();
        if (oldSize.Height > oldSize.Width)
        {
            newSize.Width = (int)(oldSize.Width * ((float)targetSize / oldSize.Height));
            newSize.Height = targetSize;
        }
        else
        {
            newSize.Width = targetSize;
            newSize.Height = (int)(oldSize.Height * ((float)targetSize / oldSize.Width));
        }
        return newSize;
    }




}
