using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Informer.Online.Classes {


    public class FloatingMessageMotionProps {

        public double? VirtualScreenHeight { get; set; }
        public Point? RelativeOrigin { get; set; }
        public Rect? EmissionBox { get; set; }
        public double? RelativeDistance { get; set; }
        public double? Direction { get; set; }
        public double? DirectionSpread { get; set; }
        public TimeSpan? Duration { get; set; }
        public TimeSpan? Interval { get; set; }
        public TimeSpan? Delay { get; set; }
        public FloatingMessageDynamics? Dynamics { get; set; }

    }

    internal class FloatingMessageGroupState {
        public DateTimeOffset LastMessageTime { get; set; }
    }

    public class FloatingMessageFactory {

        public Random Rnd { get; set; }

        // user-specified props
        public double Opacity { get; set; } = 1;
        public double VirtualScreenHeight { get; set; } = 1.0;
        public Point RelativeOrigin { get; set; } = new Point(0.5, 0.5);
        public Rect EmissionBox { get; set; } = new Rect(-0.035 * 2, -0.1, 0.14, 0.19);
        public double RelativeDistance { get; set; } = 0.1875;
        public double Direction { get; set; }
        public double DirectionSpread { get; set; } = 360;
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(1.0);
        public TimeSpan Interval { get; set; } = TimeSpan.Zero;
        public TimeSpan Delay { get; set; } = TimeSpan.Zero;
        public string TextTemplate { get; set; }
        public FloatingMessageDynamics Dynamics { get; set; }
        public FloatingMessageCategory Category { get; set; }

        // group state
        private FloatingMessageGroupState groupState = null;

        // renders message text into textures
        private OverlayTextRenderer m_renderer = new OverlayTextRenderer(OverlayTextureManager.Instance);

        // allows to throw dice until we "get" random enough
        private List<double> m_scatteredNumbers = new List<double>();

        // text cache
        private ITextureFragment lastMessageTexture = null;
        private string lastMessageText = null;


        internal void AttachToGroup(FloatingMessageGroupState group) {
            this.groupState = group;
        }

        /// <summary>
        /// Apply settings from a transient props object
        /// </summary>
        /// <param name="template"></param>
        public void Apply(FloatingMessageMotionProps template) {

            VirtualScreenHeight = template.VirtualScreenHeight ?? VirtualScreenHeight;
            RelativeOrigin = template.RelativeOrigin ?? RelativeOrigin;
            EmissionBox = template.EmissionBox ?? EmissionBox;
            RelativeDistance = template.RelativeDistance ?? RelativeDistance;
            Direction = template.Direction ?? Direction;
            DirectionSpread = template.DirectionSpread ?? DirectionSpread;
            Duration = template.Duration ?? Duration;
            Interval = template.Interval ?? Interval;
            Dynamics = template.Dynamics ?? Dynamics;
            Delay = template.Delay ?? Delay;

        }

        public void Apply(TextRenderingProps template) {
            m_renderer.Apply(template);
        }

        private double NextScatteredDouble() {

            const int ValuesToGenerate = 5;
            // The gap shrinks as more values are kept: 0.5 with none kept, 0.25 with one, capped
            // at 0.125 so early picks are not too far apart to find.
            double idealStep = 0.5 / (m_scatteredNumbers.Count + 1);
            double distance = Math.Min(idealStep, 0.125);

            // Messages more than 200 ms after the group's last start time begin a fresh burst, so
            // earlier values no longer constrain the pick; this reads groupState, so Produce must
            // have set it first.
            if ((DateTimeOffset.Now - groupState.LastMessageTime).TotalMilliseconds > 200) {
                m_scatteredNumbers.Clear();
                m_scatteredNumbers.Add(Rnd.NextDouble());
                return m_scatteredNumbers[0];
            }

            // trying to get a new number that is not within a certain distance (normalized to 1) of previously generated values
            for (int i = 0; i < ValuesToGenerate; i++) {
                double candidate = Rnd.NextDouble();
                if (m_scatteredNumbers.FindIndex(v => Math.Abs(v - candidate) < distance) < 0) {
                    m_scatteredNumbers.Add(candidate);
                    return candidate;
                }
            }

            // just in case
            m_scatteredNumbers.Add(Rnd.NextDouble());
            return m_scatteredNumbers.Last();
        }

        /// <summary>
        /// Builds one animated sprite command for the formatted TextTemplate; param fills its
        /// placeholders, and whitespace-only text yields an empty command without rendering.
        /// </summary>
        public DrawDynamicSpriteCommand Produce(Size screen, object[] param) {

            if (Rnd == null) {
                Rnd = new Random();
            }

            // Without a group this factory keeps private timing and scatter state, so Interval
            // spacing does not span other factories.
            if (groupState == null) {
                // application error: we're using a factory which was not added to a group of factories
                groupState = new FloatingMessageGroupState();
            }


            string text = string.Format(TextTemplate, param);
            if (string.IsNullOrWhiteSpace(text)) {
                return new DrawDynamicSpriteCommand();
            }

            // The texture is reused while the formatted text is unchanged, so repeated values skip
            // re-rendering.
            ITextureFragment texture = lastMessageTexture;
            if (text != lastMessageText) {
                texture = m_renderer.RenderText(text);
                lastMessageTexture = texture;
                lastMessageText = text;
            }

            // Origin X is scaled by width over VirtualScreenHeight while all other offsets use sc,
            // the height-based scale.
            Point origin = new Point(screen.Width * RelativeOrigin.X / VirtualScreenHeight, screen.Height * RelativeOrigin.Y / VirtualScreenHeight);
            double sc = screen.Height / VirtualScreenHeight;

            // relative to screen top-left corner
            Point emissionCenter = new Point(origin.X + (EmissionBox.Left + EmissionBox.Right) * sc / 2, origin.Y + (EmissionBox.Top + EmissionBox.Bottom) * sc / 2);

            double scatterRand = NextScatteredDouble();
            // Angle is negated because screen Y grows downward; with Direction 0 and spread 360,
            // scatterRand 0.25 gives -90 degrees, i.e. 90 degrees counter-clockwise on screen.
            double angleRad = -(Direction + DirectionSpread * (scatterRand - 0.5)) * Math.PI / 180;
            double dirX = Math.Cos(angleRad), dirY = Math.Sin(angleRad);
            Vector dir = new Vector(dirX, dirY);

            Point startPos = emissionCenter;
            // Subtracting half the texture size moves the center to a top-left corner, so the
            // command is not flagged Centered.
            startPos.X -= texture.Bounds.Width / 2;
            startPos.Y -= texture.Bounds.Height / 2;

            double bx = EmissionBox.Width * sc / 2, by = EmissionBox.Height * sc / 2;
            // Boxes a pixel or less in half-size would give a degenerate ellipse, so they fall
            // back to random jitter.
            if (bx > 1 && by > 1) {
                // point on the perimeter of the emission box along the emission direction
                double k = bx * by / Math.Sqrt(bx * bx * dirY * dirY + by * by * dirX * dirX);
                startPos += dir * k;
            } else {
                // randomly offset within the emission box
                // this introduces a little bit of noise for particles which are close to each other
                startPos.X += (bx) * (Rnd.NextDouble() * 2.0 - 1.0);
                startPos.Y += (by) * (Rnd.NextDouble() * 2.0 - 1.0);
            }

            Vector relDir = dir * RelativeDistance * sc;
            Point endPos = startPos + relDir;
            DateTimeOffset startTime = DateTimeOffset.Now + Delay;
            // A positive Interval delays the start so consecutive group messages begin at least
            // Interval apart; the stored time may lie in the future and sets the next minimum.
            if (Interval > TimeSpan.Zero) {
                DateTimeOffset minStart = groupState.LastMessageTime + Interval;
                if (startTime < minStart) {
                    startTime = minStart;
                }
            }
            groupState.LastMessageTime = startTime;

            DrawDynamicSpriteCommand result = new DrawDynamicSpriteCommand() {
                Texture = texture,
                Color = ((uint)Math.Round(Opacity * 255) << 24) + 0xffffff,
                TargetColor = 0xffffff,
                Position = new System.Drawing.PointF((float)startPos.X, (float)startPos.Y),
                TargetPosition = new System.Drawing.PointF((float)endPos.X, (float)endPos.Y),
                PositionShaper = InterpolationShaper.Linear,
                ColorShaper = InterpolationShaper.SCurveSmooth,
                StartTime = startTime,
                Duration = Duration,
                Flags = DrawSpriteFlags.UseRelativePositioning,
                Layer = RenderCommandLayer.HUD
            };

            if (Dynamics == FloatingMessageDynamics.L2Classic) {
                // Using original L2 settings. Looks nice with largest fonts.
                result.PositionShaper = InterpolationShaper.SCurveSmooth | InterpolationShaper.Quadratic;
                result.ColorShaper = InterpolationShaper.Negate | InterpolationShaper.Linear | InterpolationShaper.FloatProperty;
            }

            return result;
        }
    }
}
