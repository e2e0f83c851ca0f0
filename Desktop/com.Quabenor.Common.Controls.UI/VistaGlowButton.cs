/*
 * Draws a button that gains a soft elliptical glow, which fades in while the pointer is over it
 * and fades out after the pointer leaves. Mouse enter and leave set the fade direction and start a
 * timer. Each tick of the timer moves the glow alpha one step and repaints. Painting draws the
 * base button, then the glow, then the borders, so the borders stay visible on top of the glow. A
 * left mouse press forces the glow to full strength and stops any fade that is running.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace com.Quabenor.Common.Controls.UI
{
   public class VistaGlowButton : VistaButton
   {
      /// <summary>
      /// Ticks every 30 ms and is created stopped. FaderHandler stops it again once the alpha
      /// reaches either end, so it runs only while a fade is in progress.
      /// </summary>
      protected readonly Timer _fadeTimer;
      /// <summary>
      /// Sets the fade direction for the timer. Mouse enter sets it to true and mouse leave sets it
      /// to false.
      /// </summary>
      protected bool _fadingIn;

      private VistaButton.GlowEffectSettings _glowEffect = new VistaButton.GlowEffectSettings();
      private System.ComponentModel.IContainer components;

      /// <summary>
      /// Gets or sets the style of the glow effect.
      /// </summary>
      /// <value>The glow effect.</value>
      [Category("Appearance"),
      Browsable(true),
      System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content),
      EditorBrowsable(EditorBrowsableState.Always)]
      public VistaButton.GlowEffectSettings GlowEffect
      {
         get
         {
            return _glowEffect;
         }
         set
         {
            _glowEffect = value;
            Invalidate();
         }
      }

      public VistaGlowButton()
      {
         InitializeComponent();
         //Initialize fader
         _fadeTimer = new Timer {Interval = 30};
         _fadeTimer.Stop();
         _fadeTimer.Tick += FaderHandler;
      }

      /// <summary>
      /// Changes the alpha by 30 on each tick and clamps it to the range 0 to 255. Fading in from 0
      /// goes 30, 60 and on to 240; the ninth tick would give 270, so it sets 255 and stops the
      /// timer, after about 270 ms.
      /// </summary>
      private void FaderHandler(object sender, EventArgs e)
      {
         if (_fadingIn)
         {
            //Fade in
            if (_glowAlpha + 30 >= 255)
            {
               _glowAlpha = 255;
               _fadeTimer.Stop();
            }
            else
            {
               _glowAlpha += 30;
            }
         }
         else
         {
            //To prevent weird looking, just get rid of any alpha when button is flat
            if (ButtonStyle == Style.Flat)
            {
               // With this set to 0, the check below also clamps the value and stops the timer on
               // the same tick, so a flat button loses its glow at once.
               _glowAlpha = 0;
            }
            //Fade out
            if (_glowAlpha - 30 <= 0)
            {
               _glowAlpha = 0;
               _fadeTimer.Stop();
            }
            else
            {
               _glowAlpha -= 30;
            }
         }
         Invalidate();
      }

      protected override void VistaButton_Paint(object sender, PaintEventArgs paintEventArgs)
      {
         // The order of these calls sets the z order. The glow is painted over the base face, and
         // the two borders are painted over the glow.
         base.VistaButton_Paint(sender, paintEventArgs);
         DrawGlow(paintEventArgs.Graphics);
         DrawGlowBorder(paintEventArgs.Graphics);
         DrawGlowInnerBorder(paintEventArgs.Graphics, HighlightedInnerBorderColor);
         if (GetType() == typeof(VistaGlowButton))
         {
            // Only an instance of exactly this type paints this here; derived types skip this
            // call.
            DrawDisabledBackgound(paintEventArgs.Graphics);
         }
      }

      /// <summary>
      /// Left empty so that the base paint does not draw the border under the glow. DrawGlowBorder
      /// draws it afterwards.
      /// </summary>
      protected override void DrawBorder(Graphics graphics)
      {
         //We will draw this in deribed class for correct z order
      }

      protected override void DrawInnerBorder(Graphics graphics, Color drawColor)
      {
         //We will draw this in deribed class for correct z order
      }

      protected virtual void DrawGlowBorder(Graphics graphics)
      {
         base.DrawBorder(graphics);
      }

      protected void DrawGlowInnerBorder(Graphics graphics, Color drawColor)
      {
         base.DrawInnerBorder(graphics, drawColor);
      }


      protected virtual void DrawGlow(Graphics graphics)
      {
         if (_buttonState == VistaButton.State.None)
         {
            return;
         }

         // A pressed button that is not flat shows its glow at full strength, whatever the fade
         // has reached.
         if (_buttonState == State.Pressed &&
             ButtonStyle != Style.Flat)
         {
            _glowAlpha = 255;
         }

         if (_buttonState == VistaButton.State.None)
         {
            //For first painting, the focused state is overriden because the Focused property returns false for this.
            //That is because the form has not been made active yet.
            return;
         }

         if (!_glowEffect.ShowGlow)
         {
            return;
         }


         // The clip set here lasts only for the glow fill and is cleared by ResetClip at the end
         // of the method.
         SetClip(graphics);

         using (var path = new GraphicsPath())
         {
            // The ellipse extends a third of the width past each side. For Width 90 and Height 30,
            // the bottom glow is the ellipse (-30, 15, 150, 40), which runs off the bottom edge.
            // The top glow is (-30, -10, 150, 15).
            int widthOffDrawing = Width / 3;
            int heightOffDrawing = Height / 3;
            if (_glowEffect.GlowPosition == GlowEffectSettings.GlowLocation.Bottom)
            {
               path.AddEllipse(widthOffDrawing * -1, (Height / 2), Width + (widthOffDrawing * 2), Height + heightOffDrawing);
            }
            else
            {
               path.AddEllipse(widthOffDrawing * -1, heightOffDrawing * -1, Width + (widthOffDrawing * 2), Height / 2);
            }

            using (var brush = new PathGradientBrush(path))
            {
               //for preview, we need to draw at full Alpha or you can't see it in preview
               if (DesignMode)
               {
                  _glowAlpha = 255;
               }
               // The gradient runs from the current alpha at the centre to fully transparent at
               // the edge of the ellipse.
               brush.CenterColor = Color.FromArgb(_glowAlpha, GlowEffect.GlowColor);
               brush.SurroundColors = new[] { Color.FromArgb(0, GlowEffect.GlowColor) };
               graphics.FillPath(brush, path);
            }
         }
         graphics.ResetClip();
      }

      private void VistaGlowButton_MouseEnter(object sender, EventArgs e)
      {
         base.VistaButton_MouseEnter(sender, e);
         _fadingIn = true;
         if (!DesignMode)
         {
            _fadeTimer.Start();
         }
      }


      private void VistaGlowButton_MouseLeave(object sender, EventArgs e)
      {
         base.VistaButton_MouseLeave(sender, e);
         _fadingIn = false;
         if (!DesignMode)
         {
            _fadeTimer.Start();
         }
      }

      private void VistaGlowButton_MouseDown(object sender, MouseEventArgs e)
      {
         if (e.Button != System.Windows.Forms.MouseButtons.Left)
         {
            return;
         }
         // Stopping the timer keeps a fade from lowering the full alpha that DrawGlow sets for the
         // pressed state.
         _buttonState = VistaButton.State.Pressed;
         if (!DesignMode)
         {
            _fadeTimer.Stop();
         }
         Invalidate();
      }

      private void VistaGlowButton_MouseUp(object sender, MouseEventArgs e)
      {

         if (e.Button != System.Windows.Forms.MouseButtons.Left)
         {
            return;
         }
         // After release the alpha stays where it was and the timer stays stopped until the
         // pointer next enters or leaves. Presses with any button other than the left are ignored.
         _buttonState = VistaButton.State.Hover;
         if (!DesignMode)
         {
            _fadeTimer.Stop();
         }
         Invalidate();
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Connects the four mouse handlers that drive the fade. It also gives the normal, hover and
      /// pressed glass effects a starting alpha of 150.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VistaGlowButton));
         this.SuspendLayout();
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.HoverGlassEffect.DrawNormalGlass = true;
         this.HoverGlassEffect.DrawSquareGlass = false;
         this.HoverGlassEffect.GlassAlphaStart = 150;
         this.Name = "VistaGlowButton";
         this.NormalGlassEffect.DrawNormalGlass = true;
         this.NormalGlassEffect.DrawSquareGlass = false;
         this.NormalGlassEffect.GlassAlphaStart = 150;
         this.PressedGlassEffect.DrawNormalGlass = true;
         this.PressedGlassEffect.DrawSquareGlass = false;
         this.PressedGlassEffect.GlassAlphaStart = 150;
         this.MouseLeave += new System.EventHandler(this.VistaGlowButton_MouseLeave);
         this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.VistaGlowButton_MouseDown);
         this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.VistaGlowButton_MouseUp);
         this.MouseEnter += new System.EventHandler(this.VistaGlowButton_MouseEnter);
         this.ResumeLayout(false);

      }
   }
}
