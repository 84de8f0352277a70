using Informer.Classes;
using Informer.Online.Classes;
using Informer.Online.Core.Classes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using Rect = System.Windows.Rect;

namespace Informer.Online.Forms.Classes
{
    public class PopupMessage
    {
        GameProcessInfo process;

        public PopupMessage(GameProcessInfo process)
        {
            this.process = process;
        }

        /// <summary>
        /// Default lifetime is 5000 ms, followed by a 1 s fade.
        /// </summary>
        public void CreateAlert(string caption, string text, int ttl = 5000)
        {
            CreateMessageInt(caption, text, new CreateOptions { timeToLive = ttl, topColor = Color.FromArgb(255, 220, 10, 10) });
        }

        public void CreateWarning(string caption, string text, int ttl = 5000)
        {
            CreateMessageInt(caption, text, new CreateOptions { timeToLive = ttl, topColor = Color.FromArgb(255, 180, 180, 10) });
        }

        const float RelativePosX = 0.75f;
        const float RelativePosY = 0.5f;

        private void CreateMessageInt(string caption, string text, CreateOptions opt)
        {
            using Bitmap tempBitmap = new Bitmap(1000, 1000);
            tempBitmap.SetResolution(96.0f, 96.0f);
            using Graphics temp = Graphics.FromImage(tempBitmap);
            using var captionFont = new Font("Arial Black", 16);
            using var textFont = new Font("Comic Sans MS", 9, FontStyle.Regular);

            Size captionSize = temp.MeasureDisplayStringWidth(caption, captionFont, 500);
            Size textSize = temp.MeasureDisplayStringWidth(text, textFont, Math.Max(400, captionSize.Width + 10));

            // The width has a minimum of 150, then is padded and rounded up to a multiple of 4,
            // e.g. 201+4=205 becomes 208.
            int messageWidth = Math.Max(150, Math.Max(textSize.Width + 18, captionSize.Width + 18)) + 4;
            int mod4 = messageWidth % 4;
            if (mod4 > 0)
            {
                messageWidth += 4 - mod4;
            }

            int messageHeight = Math.Max(90, captionSize.Height + textSize.Height + 8) + 4;

            // Centres the message at 75% of the client width and 50% of the height.
            float msgX = process.ClientAreaWidth * RelativePosX - messageWidth / 2;
            float msgY = process.ClientAreaHeight * RelativePosY - messageHeight / 2;

            using Bitmap messageBitmap = new Bitmap(messageWidth, messageHeight + 2, PixelFormat.Format32bppArgb);
            messageBitmap.SetResolution(96.0f, 96.0f);
            using Graphics messageGraphics = Graphics.FromImage(messageBitmap);
            messageGraphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            Rectangle recBottom = new Rectangle(2, captionSize.Height + 4, messageWidth, messageHeight - captionSize.Height);
            Rectangle recTop = new Rectangle(2, 2, messageWidth - 4, captionSize.Height + 2);
            Color backColor = Color.FromArgb(180, 20, 0, 0);
            using var topBrush = new LinearGradientBrush(recTop, opt.topColor, backColor, 90);
            using var backBrush = new SolidBrush(backColor);
            using var frameBrush = new SolidBrush(opt.topColor);
            using var framePen = new Pen(frameBrush, 5);
            messageGraphics.FillRectangle(topBrush, recTop);
            messageGraphics.FillRectangle(backBrush, recBottom);
            messageGraphics.DrawRectangle(framePen, 0, 0, messageWidth, messageHeight);
            using SolidBrush brush = new SolidBrush(Color.White);
            using var sf = (StringFormat)StringFormat.GenericDefault.Clone();
            sf.LineAlignment = StringAlignment.Near;
            sf.Trimming = StringTrimming.Character;
            sf.Alignment = StringAlignment.Center;
            messageGraphics.DrawString(caption, captionFont, brush, new Rectangle(6, 2, messageWidth - 10, captionSize.Height), sf);
            sf.Alignment = StringAlignment.Near;
            messageGraphics.DrawString(text, textFont, brush, new Rectangle(6, captionSize.Height + 2, messageWidth - 10, messageHeight - captionSize.Height - 4), sf);

            ITextureFragment fragment = process.RenderQueue.TextureManager.AllocateFragment(messageWidth, messageHeight);
            fragment.CopyFromBitmap(messageBitmap);

            var cmd = new DrawDynamicSpriteCommand
            {
                Texture = fragment,
                Color = 0xFFFFFFFF,
                TargetColor = 0x00FFFFFF,
                Position = new System.Drawing.PointF(msgX, msgY),
                ColorShaper = InterpolationShaper.CubicS,
                StartTime = DateTimeOffset.Now.AddMilliseconds(opt.timeToLive),
                Duration = TimeSpan.FromMilliseconds(1000),
                Flags = DrawSpriteFlags.CacheDrawCallback | DrawSpriteFlags.Interpolation
            };
            // The command is kept for the visible time plus the 1 s fade.
            process.RenderQueue.AddPersistentCommand(cmd, TimeSpan.FromMilliseconds(opt.timeToLive + 1000));

            ProcessPreviousMessages(process, cmd, DateTime.Now.AddMilliseconds(opt.timeToLive + 1000));
        }

        static List<MessageSpritePos> messages = new List<MessageSpritePos>();
        /// <summary>
        /// Tracks the on-screen rectangle of each pop-up so that newer ones can push older ones up.
        /// </summary>
        private class MessageSpritePos
        {
            public uint ProcessID;
            public DrawDynamicSpriteCommand Command;
            public DateTime RemoveAt;
            public Rect rect;
        }

        /// <summary>
        /// Older messages that overlap the new one, and all that follow them in the list, are
        /// shifted up by the overlap plus 1 px.
        /// </summary>
        void ProcessPreviousMessages(GameProcessInfo process, DrawDynamicSpriteCommand cmd, DateTime removeAt)
        {
            CleanupPreviousMessages(process);

            Rect cmdRect = new Rect(cmd.Position.X, cmd.Position.Y, cmd.Texture.Bounds.Width, cmd.Texture.Bounds.Height);

            for (int mi = 0; mi < messages.Count; mi++)
            {
                var m = messages[mi];

                if (m.ProcessID == process.ProcessId && m.rect.IntersectsWith(cmdRect))
                {
                    var heightToShift = m.rect.Bottom - cmdRect.Top + 1;
                    for (int i = mi; i < messages.Count; i++)
                    {
                        if (messages[i].ProcessID == process.ProcessId)
                        {
                            messages[i].rect.Y -= heightToShift;
                            messages[i].Command.Position = new System.Drawing.PointF(
                                messages[i].Command.Position.X,
                                messages[i].Command.Position.Y - (float)heightToShift);
                        }
                    }
                }
            }

            // Newest first, so later indexes hold older messages that sit higher on screen.
            messages.Insert(0, new MessageSpritePos
            {
                Command = cmd,
                ProcessID = process.ProcessId,
                rect = cmdRect,
                RemoveAt = removeAt
            });
        }

        /// <summary>
        /// Drops expired entries and starts the fade early on the third and later messages of the
        /// process, because with the default maxMessages of 3 the new one is about to be added.
        /// </summary>
        private static void CleanupPreviousMessages(GameProcessInfo process, int maxMessages = 3)
        {
            int numberMessagesInProcess = 0;
            List<MessageSpritePos> removeList = new List<MessageSpritePos>();
            foreach (var m in messages)
            {
                if (m.RemoveAt < DateTime.Now)
                {
                    removeList.Add(m);
                }

                if (m.ProcessID == process.ProcessId)
                {
                    numberMessagesInProcess++;
                    if (numberMessagesInProcess >= maxMessages && m.Command.StartTime > DateTimeOffset.Now)
                    {
                        // start hiding older messages now to make room for the new one
                        m.Command.StartTime = DateTimeOffset.Now;
                        m.RemoveAt = DateTime.Now.AddMilliseconds(m.Command.Duration.TotalMilliseconds);
                    }
                }
            }

            // A removed message lets the older messages of its process after it move down by its
            // height plus 1.
            foreach (var m in removeList)
            {
                var idx = messages.IndexOf(m);
                messages.Remove(m);
                for (int i = idx; i < messages.Count; i++)
                {
                    if (messages[i].ProcessID == m.ProcessID)
                    {
                        messages[i].rect.Y += m.rect.Height + 1;
                        messages[i].Command.Position = new System.Drawing.PointF(
                            messages[i].Command.Position.X,
                            messages[i].Command.Position.Y + (float)m.rect.Height + 1);
                    }
                }
            }
        }

        private struct CreateOptions
        {
            public int timeToLive;
            public Color topColor;
        }
    }
}
