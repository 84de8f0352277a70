// Plays the overlay program's part for PopupMessage: a game client with its size and render
// queue gets an alert and a warning, then the queue is read as the in-game renderer reads it.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Informer.Online.Classes;
using Informer.Online.Core.Classes;
using Informer.Online.Forms.Classes;

namespace PopupDemo
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var process = new GameProcessInfo { ProcessId = 1, ClientAreaWidth = 1280, ClientAreaHeight = 720 };
            var popups = new PopupMessage(process);
            popups.CreateAlert("Alert", "Your character is under attack.");
            popups.CreateWarning("Warning", "The inventory is almost full.");

            var commands = process.RenderQueue.TakeCommands();
            foreach (DrawDynamicSpriteCommand command in commands)
            {
                Console.WriteLine($"at ({command.Position.X}, {command.Position.Y}), texture {command.Texture.Bounds.Width}x{command.Texture.Bounds.Height}, " +
                    $"colour {command.Color:X8} to {command.TargetColor:X8}, fading from {command.StartTime:HH:mm:ss.fff} for {command.Duration.TotalMilliseconds} ms");
            }

            var path = args.Length > 0 ? args[0] : "popup.png";
            SaveAsPng(commands[0].Texture, path);
            Console.WriteLine("The first texture is saved as " + path);
        }

        /// <summary>
        /// Reads the texture's BGRA rows back, as the renderer does, into a PNG file.
        /// </summary>
        private static void SaveAsPng(ITextureFragment texture, string path)
        {
            var bounds = texture.Bounds;
            using (var bitmap = new Bitmap(bounds.Width, bounds.Height, PixelFormat.Format32bppArgb))
            {
                var data = bitmap.LockBits(bounds, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                var row = new byte[bounds.Width * 4];
                texture.UpdateTextureSurface(surface =>
                {
                    for (int y = 0; y < bounds.Height; y++)
                    {
                        surface.ReadPixels(0, y, row, row.Length);
                        Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                    }
                });
                bitmap.UnlockBits(data);
                bitmap.Save(path, ImageFormat.Png);
            }
        }
    }
}
