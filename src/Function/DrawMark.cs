/*
 * Stamps a watermark image onto a picture file in place, and makes fixed 4:3 thumbnails. Both
 * methods first copy the file to a .bak sibling, delete the original and load from the copy. This
 * leaves the original path free to be written while the loaded image holds the copy open. The copy
 * is deleted once the result is saved.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DaldeZo.Function
{
	/// <summary>
	/// 为图片添加水印
	/// </summary>
	public class DrawMark
	{
		/// <summary>
		/// 水印镶入的位置
		/// </summary>
		public enum Location
		{
			LeftTop,
			LeftBottom,
			RightTop,
			RightBottom,
			Middle
		};

		/// <summary>
		/// 截取结果
		/// </summary>
		/// <param name="ImagePath">图片</param>
		/// <param name="MarkPath">水印</param>
		/// <param name="Locus">镶入位置</param>
		/// <returns></returns>
		public bool GetImage(string ImagePath,string MarkPath,Location Locus) 
		{
			File.Copy(ImagePath,ImagePath + ".bak",true);
			File.Delete(ImagePath);
			Image img = Image.FromFile(ImagePath + ".bak");
			Image markImage = Image.FromFile(MarkPath);
			// The mark must be strictly smaller than the picture in both dimensions. Otherwise the
			// untouched copy is moved back and false is returned.
			if (img.Width <= markImage.Width || img.Height <= markImage.Height) 
			{
				img.Dispose();
				markImage.Dispose();
				File.Move(ImagePath + ".bak", ImagePath);
				return false;
			}
			Graphics gh = Graphics.FromImage(img);
			gh.CompositingQuality = CompositingQuality.HighQuality;
			gh.InterpolationMode = InterpolationMode.HighQualityBicubic;
			gh.SmoothingMode = SmoothingMode.HighQuality;
			// The offsets place the mark's top-left corner. An 800x600 picture with a 100x50 mark
			// gives (350, 275) at Middle and (700, 550) at RightBottom.
			int setX = 0, setY = 0;
			switch(Locus) 
			{
				case Location.LeftTop:
					setX = 0;
					setY = 0;
					break;
				case Location.LeftBottom:
					setX = 0;
					setY = img.Height - markImage.Height;
					break;
				case Location.RightTop:
					setX = img.Width - markImage.Width;
					setY = 0;
					break;
				case Location.RightBottom:
					setX = img.Width - markImage.Width;
					setY = img.Height - markImage.Height;
					break;
				case Location.Middle:
					setX = (img.Width - markImage.Width)/2;
					setY = (img.Height - markImage.Height)/2;
					break;
				// Any other value falls back to the bottom-right corner, the same as RightBottom.
				default:
					setX = img.Width - markImage.Width;
					setY = img.Height - markImage.Height;
					break;
			}
			// The mark is drawn at its own pixel size, with no scaling.
			gh.DrawImage(markImage,new Rectangle(setX,setY,markImage.Width,markImage.Height),0,0,markImage.Width,markImage.Height,GraphicsUnit.Pixel);
			gh.Dispose();
			img.Save(ImagePath);
			img.Dispose();
			markImage.Dispose();
			File.Delete(ImagePath + ".bak");
			return true;
		}

		/// <summary>
		/// 图片转换成指定的宽度和高度
		/// </summary>
		/// <param name="ImagePath">图片路径</param>
		/// <param name="width">宽度</param>
		public void GetSmallImage(string ImagePath,int width) 
		{
			File.Copy(ImagePath,ImagePath + ".bak",true);
			File.Delete(ImagePath);
			Image img = Image.FromFile(ImagePath + ".bak");
			// Height is always three quarters of width, whatever the source shape, e.g. width 200
			// gives 200x150. No abort callback is passed.
			Image outimage = img.GetThumbnailImage(width,Convert.ToInt32(width*0.75),null,System.IntPtr.Zero);
			outimage.Save(ImagePath);
			img.Dispose();
			outimage.Dispose();
			File.Delete(ImagePath + ".bak");
		}
	}
}
