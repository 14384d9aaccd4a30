/*
 * Draws the scene tree of the ContextHandlerViewModel held in DataContext in two places: on screen
 * in OnRender, and into bitmaps for frame export through the RenderFrame delegate it installs on
 * that handler. Bind swaps handlers, first dropping the old subscriptions, watched view models and
 * effects. DrawScene walks the tree through DrawElement and subscribes each visited view model to
 * SceneChanged, so a change to any of them redraws. The same walk collects the source names it
 * used for ImageStocker.Keep and the effect nodes that are active. Effect objects that are not
 * active after a pass are disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using Quarovan.WPFLib.Common.PhotoMovie;
using Quarovan.WPFLib.Control.PhotoMovie;
using Quarovan.WPFLib.Model.PhotoMovie;
using Quarovan.WPFLib.ViewModels;
using Quarovan.WPFLib.ViewModels.PhotoMovie;
using Quarovan.WPFLibCore;

namespace Quarovan.WPFLib.Views.PhotoMovie
{
    /// <summary>
    /// DataContextのContextHandlerViewModelのシーンを描くプレビュー面。動画出力のフレームもここで描く
    /// </summary>
    public class WPFCanvasView : FrameworkElement, IDisposable
    {
        /// <summary>
        /// Null means unbound: OnRender and DirectRender then return early.
        /// </summary>
        private ContextHandlerViewModel _handler;
        /// <summary>
        /// Cleared only in Bind, so a view model that leaves the tree stays subscribed until the
        /// next Bind.
        /// </summary>
        private readonly HashSet<PencilViewModelBase> _watched = new HashSet<PencilViewModelBase>();
        /// <summary>
        /// Holds one effect object per active effect view model. DrawElement creates each one
        /// lazily and keeps it across frames until the effect stops being active, StandBy runs, or
        /// Bind runs.
        /// </summary>
        private readonly Dictionary<PencilViewModelBase, CD3D10Effect> _effects = new Dictionary<PencilViewModelBase, CD3D10Effect>();

        public WPFCanvasView()
        {
            // A DataContext that is not a ContextHandlerViewModel gives null through the "as"
            // cast, which unbinds the view.
            DataContextChanged += (sender, e) => Bind(e.NewValue as ContextHandlerViewModel);
        }

        public void Dispose()
        {
            Bind(null);
        }

        /// <summary>
        /// シーンをwidth×heightの画像に描く（未接続ならnull）
        /// </summary>
        public WriteableBitmap DirectRender(int width, int height)
        {
            // Returns null when the view is unbound or either size is zero or negative.
            if (_handler == null || width <= 0 || height <= 0) return null;
            var visual = new DrawingVisual();
            RenderOptions.SetBitmapScalingMode(visual, EngineControler.HighQuality ? BitmapScalingMode.HighQuality : BitmapScalingMode.Linear);
            using (var dc = visual.RenderOpen())
            {
                DrawScene(dc, width, height);
            }
            // At 96 DPI one device-independent unit is one pixel, so the width×height drawing
            // fills the bitmap exactly.
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            // Copying into a WriteableBitmap gives a lockable BackBuffer for RenderFrame.
            return new WriteableBitmap(bitmap);
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (_handler == null || ActualWidth <= 0 || ActualHeight <= 0) return;
            var canvas = CanvasSize(ActualWidth, ActualHeight);
            // Letterboxing example: an 800×400 control and a 1920×1080 canvas give scale =
            // min(0.417, 0.370) = 0.370. The drawn size is then 711×400, centred by an x offset of
            // 44 and a y offset of 0.
            double scale = Math.Min(ActualWidth / canvas.Width, ActualHeight / canvas.Height);
            dc.PushTransform(new TranslateTransform((ActualWidth - canvas.Width * scale) / 2, (ActualHeight - canvas.Height * scale) / 2));
            DrawScene(dc, canvas.Width * scale, canvas.Height * scale);
            dc.Pop();
        }

        private void Bind(ContextHandlerViewModel handler)
        {
            if (_handler != null)
            {
                // The old handler is detached first so that neither its StandBy requests nor its
                // frame exports reach this view.
                _handler.StandByRequest.Raised -= StandBy;
                _handler.RenderFrame = null;
            }
            foreach (var vm in _watched)
            {
                vm.PropertyChanged -= SceneChanged;
            }
            _watched.Clear();
            ReleaseEffects();
            _handler = handler;
            if (handler != null)
            {
                // The handler is itself a watched node, so its own property changes also redraw.
                Watch(handler);
                handler.StandByRequest.Raised += StandBy;
                handler.RenderFrame = RenderFrame;
            }
            InvalidateVisual();
        }

        private void SceneChanged(object sender, PropertyChangedEventArgs e)
        {
            // view models may change from a worker thread (the version check)
            if (CheckAccess()) InvalidateVisual();
            else Dispatcher.BeginInvoke((Action)InvalidateVisual);
        }

        /// <summary>
        /// エンジンの設定が変わったら、エフェクトを作り直して描き直す
        /// </summary>
        private void StandBy(object sender, InteractionRequestedEventArgs e)
        {
            // Effects are released before the redraw so the next pass creates them anew. The
            // callback runs last to tell the requester the view is ready.
            ReleaseEffects();
            InvalidateVisual();
            e.Callback();
        }

        private void RenderFrame(int width, int height, Action<IntPtr, int> write)
        {
            var bitmap = DirectRender(width, height);
            // Lock keeps BackBuffer valid while write copies out the pixels. The stride is in
            // bytes, and for Pbgra32 it is at least 4×width.
            bitmap.Lock();
            write(bitmap.BackBuffer, bitmap.BackBufferStride);
            bitmap.Unlock();
        }

        private Size CanvasSize(double width, double height)
        {
            // A canvas dimension of zero or less falls back to the given size. For example,
            // CanvasWidth 0 with width 640 gives a horizontal scale of 1 in DrawScene.
            return new Size(_handler.CanvasWidth > 0 ? _handler.CanvasWidth : width, _handler.CanvasHeight > 0 ? _handler.CanvasHeight : height);
        }

        /// <summary>
        /// キャンバスの内容をwidth×heightに描く
        /// </summary>
        private void DrawScene(DrawingContext dc, double width, double height)
        {
            var canvas = CanvasSize(width, height);
            var used = new HashSet<string>();
            var active = new HashSet<PencilViewModelBase>();
            // The clip keeps sources scaled to cover the canvas from spilling outside it.
            dc.PushClip(new RectangleGeometry(new Rect(0, 0, width, height)));
            dc.DrawRectangle(Brushes.Black, null, new Rect(0, 0, width, height));
            // Maps canvas units onto the target; a 1920×1080 canvas drawn at 960×540 scales by
            // 0.5.
            dc.PushTransform(new ScaleTransform(width / canvas.Width, height / canvas.Height));
            DrawElement(dc, _handler, canvas, used, active);
            dc.Pop();
            dc.Pop();
            // This runs after the walk, so the set holds every source drawn in this pass.
            ImageStocker.Keep(used);
            // ToList snapshots the keys, so removing entries does not alter the collection being
            // enumerated.
            foreach (var gone in _effects.Keys.Where(effect => !active.Contains(effect)).ToList())
            {
                _effects[gone].Dispose();
                _effects.Remove(gone);
            }
        }

        /// <summary>
        /// 有効な要素の素材を描き、有効なエフェクトをCoreのエフェクトに渡し、子要素を順に描く
        /// </summary>
        private void DrawElement(DrawingContext dc, PencilViewModelBase vm, Size canvas, HashSet<string> used, HashSet<PencilViewModelBase> active)
        {
            // Watched before the Active check, so switching an inactive node back on still
            // triggers a redraw.
            Watch(vm);
            // Only a boxed false skips the node; a missing or non-bool Active counts as active. An
            // Audio node skips its whole subtree.
            if (Equals(vm.GetPropValue("Active"), false) || vm.AttachedModel is Audio) return;
            var source = vm.GetPropValue("Source") as string;
            if (!string.IsNullOrEmpty(source))
            {
                used.Add(source);
                // The source is drawn before the children, so children paint over their parent.
                DrawSource(dc, vm, ImageStocker.Get(source), canvas);
            }
            foreach (var list in vm.ChildLists)
            {
                // Animation children are neither drawn nor watched.
                if (list.Key == "Animations") continue;
                foreach (var child in list.Value)
                {
                    // Other lists recurse in ChildLists order, and later lists draw on top.
                    if (list.Key != "Effects")
                    {
                        DrawElement(dc, child, canvas, used, active);
                        continue;
                    }
                    // Effect nodes draw nothing here; an inactive effect is still watched, but it
                    // gets no effect object.
                    Watch(child);
                    if (Equals(child.GetPropValue("Active"), false)) continue;
                    // Core's effect takes the picture and gives it back (pass-through).
                    active.Add(child);
                    if (!_effects.ContainsKey(child)) _effects[child] = new CD3D10Effect();
                }
            }
        }

        /// <summary>
        /// 素材をキャンバス中央に、キャンバスを覆う大きさで置き、BaseImageScale/Rotate(ラジアン)/Translate(キャンバスのピクセル)をかけて描く
        /// </summary>
        private void DrawSource(DrawingContext dc, PencilViewModelBase vm, object stock, Size canvas)
        {
            var picture = stock as BitmapSource;
            var video = stock as CD2DVideoHandle;
            // Any stock other than a BitmapSource or CD2DVideoHandle, null included, gives an
            // empty size, and the method returns before pushing a transform.
            var size = picture != null ? new Size(picture.PixelWidth, picture.PixelHeight) : video != null ? (Size)video.GetSize() : new Size();
            if (size.Width <= 0 || size.Height <= 0) return;
            // Uses the cover scale (the larger ratio). For example, a 1000×1000 image on a
            // 1920×1080 canvas gives max(1.92, 1.08) = 1.92, and the clip crops the overflow. A
            // BaseImageScale that is not a boxed double counts as 1.0.
            double scale = Math.Max(canvas.Width / size.Width, canvas.Height / size.Height) * ((vm.GetPropValue("BaseImageScale") as double?) ?? 1.0);
            var translate = (vm.GetPropValue("BaseImageTranslate") as Point?) ?? new Point();
            // The order is scale, then rotate about the image centre, then translate. The offset
            // is applied last, so it stays in canvas pixels, unaffected by scale or rotation.
            var transform = new TransformGroup();
            transform.Children.Add(new ScaleTransform(scale, scale));
            // Converts radians to degrees: π/2 becomes 90.
            transform.Children.Add(new RotateTransform(((vm.GetPropValue("BaseImageRotate") as double?) ?? 0.0) * 180 / Math.PI));
            transform.Children.Add(new TranslateTransform(canvas.Width / 2 + translate.X, canvas.Height / 2 + translate.Y));
            dc.PushTransform(transform);
            // The rect is centred on the origin, so the scale and rotation pivot on the image
            // centre.
            var rect = new Rect(-size.Width / 2, -size.Height / 2, size.Width, size.Height);
            if (picture != null)
            {
                dc.DrawImage(picture, rect);
            }
            else
            {
                // The frame at the scene time is a Core texture; its pixels stay in the engine.
                long time = ((vm.GetPropValue("BeginPosition") as long?) ?? 0L) + (long)(_handler.TriggerTime * ((vm.GetPropValue("Pitch") as double?) ?? 1.0));
                using (var frame = video.RenderingVideoTexture(time, (int)size.Width, (int)size.Height, true, false))
                {
                    // A frame that was obtained is shown as a black rectangle over the picture's
                    // area; with no frame, nothing is drawn.
                    if (frame != null) dc.DrawRectangle(Brushes.Black, null, rect);
                }
            }
            dc.Pop();
        }

        private void Watch(PencilViewModelBase vm)
        {
            // HashSet.Add returns false for a duplicate, so each view model gets the handler once.
            if (_watched.Add(vm)) vm.PropertyChanged += SceneChanged;
        }

        private void ReleaseEffects()
        {
            foreach (var effect in _effects.Values)
            {
                effect.Dispose();
            }
            _effects.Clear();
        }
    }
}
