/*
 * Lets the user pick a color by clicking a sample image. The click handler reads the pixel under
 * the cursor, scales its RGB to 0–1 and stores it on the DataContext view model, keeping the
 * previous alpha. The button closes the window with a true DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using Telerik.Windows.Controls;

namespace FilterStudio
{
    /// <summary>
    /// 色選択ウィンドウを表現する。
    /// </summary>
    public partial class ColorPickerWindow : RadWindow
    {
        /// <summary>
        /// 色
        /// </summary>
        public Quarovan.WPFLib.Common.DesignColor PickerColor
        {
            get;
            set;
        }

        /// <summary>
        /// コンストラクタ。
        /// WindowsのOwnerにContentControlを指定した場合にアプリケーショントップレベルのスタイルを引き継ぐ。
        /// </summary>
        public ColorPickerWindow(ContentControl ownerContent)
        {
            InitializeComponent();
            Owner = ownerContent;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
        private void Image_MouseLeftButtonDown(Object sender,
 MouseButtonEventArgs e)
        {
           // The position is relative to SampleImage's top-left corner, and the int casts drop
           // fractions, so 12.7 becomes 12.
           System.Windows.Point cursor_position = Mouse.GetPosition(SampleImage);
           Color col = GetPixel((int)cursor_position.X, (int)cursor_position.Y);
           FilterStudio.ViewModels.ColorPickerWindowViewModel cpw = DataContext as FilterStudio.ViewModels.ColorPickerWindowViewModel;
           if (cpw != null)
           {
               var tmp = new Quarovan.WPFLib.Common.DesignColor();
               // Each byte channel is scaled into 0–1, e.g. 255 gives 1.0 and 128 about 0.502.
               tmp.Red = col.R / 255.0; ;
               tmp.Green = col.G / 255.0;
               tmp.Blue = col.B / 255.0;
               // Alpha is taken from the current pick, so a click changes only the color and not
               // its transparency.
               tmp.Alpha = cpw.PickColor.Alpha;
               cpw.PickColor = tmp;
           }
        }
        private System.Windows.Media.Color GetPixel(int x, int y)
        {
            ImageSource imageSource = this.SampleImage.Source;
            BitmapSource image = imageSource as BitmapSource;
            int width = System.Convert.ToInt32(image.Width);
            int height = System.Convert.ToInt32(image.Height);
            // Row length in bytes, rounded up to a whole byte: width 200 at 32 bits per pixel
            // gives (6400 + 7) / 8 = 800.
            int stride = Convert.ToInt32((width * image.Format.BitsPerPixel + 7) / 8);
            int[] pixels = new int[height * width];
            image.CopyPixels(pixels, stride, 0);
            // Rows are stored one after another, so x = 3, y = 2 in a 200-wide image is index 403.
            int pixelIndex = x + (y * width);
            return GetColorFromValue(pixels[pixelIndex]);
        }

        private System.Windows.Media.Color GetColorFromValue(int value)
        {
            // The byte casts keep the low 8 bits of each shift, so 0x12345678 gives R 0x34, G
            // 0x56, B 0x78. The top byte is ignored, and FromRgb makes the color opaque.
            byte R = (byte)(value >> 16);
            byte G = (byte)(value >> 8);
            byte B = (byte)(value);
            return System.Windows.Media.Color.FromRgb(R, G, B);
        }
    }
}
