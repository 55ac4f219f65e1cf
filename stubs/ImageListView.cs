// Stand-in for the ImageListView control, which is not served here: a scrolling grid of
// thumbnails, each item's image (or an empty frame) with its text below.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Manina.Windows.Forms
{
    public class ImageListViewItem
    {
        public ImageListViewItem(Image image) { Image = image; }
        public Image Image { get; }
        public string Text { get; set; } = "";
        public object Tag { get; set; }
    }

    public class ImageListViewItemCollection : Collection<ImageListViewItem>
    {
        readonly ImageListView owner;
        internal ImageListViewItemCollection(ImageListView owner) { this.owner = owner; }

        // Items may be added from any thread: the view repaints on its own.
        protected override void InsertItem(int index, ImageListViewItem item)
        {
            base.InsertItem(index, item);
            if (owner.IsHandleCreated) owner.BeginInvoke(new MethodInvoker(owner.Invalidate));
        }
    }

    public class ImageListView : ScrollableControl
    {
        /// <summary>
        /// Cells have a fixed size here, while the real control's ThumbnailSize can be set.
        /// </summary>
        static readonly Size Cell = new Size(140, 130);

        public ImageListView()
        {
            Items = new ImageListViewItemCollection(this);
            DoubleBuffered = true;
            ResizeRedraw = true;
            AutoScroll = true;
            BackColor = Color.White;
        }

        public ImageListViewItemCollection Items { get; }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            ImageListViewItem[] items;
            lock (Items) items = Items.ToArray();
            if (items.Length == 0) TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor);
            int columns = System.Math.Max(1, ClientSize.Width / Cell.Width);
            AutoScrollMinSize = new Size(0, (items.Length + columns - 1) / columns * Cell.Height);
            for (int i = 0; i < items.Length; i++)
            {
                var frame = new Rectangle(AutoScrollPosition.X + i % columns * Cell.Width + 5, AutoScrollPosition.Y + i / columns * Cell.Height + 5, Cell.Width - 10, Cell.Height - 30);
                e.Graphics.DrawRectangle(Pens.Silver, frame);
                if (items[i].Image != null) e.Graphics.DrawImage(items[i].Image, Fit(items[i].Image.Size, frame));
                TextRenderer.DrawText(e.Graphics, items[i].Text, Font, new Rectangle(frame.X, frame.Bottom, frame.Width, 20), ForeColor, TextFormatFlags.EndEllipsis);
            }
        }

        static Rectangle Fit(Size image, Rectangle frame)
        {
            float scale = System.Math.Min((float)frame.Width / image.Width, (float)frame.Height / image.Height);
            var size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
            return new Rectangle(frame.X + (frame.Width - size.Width) / 2, frame.Y + (frame.Height - size.Height) / 2, size.Width, size.Height);
        }
    }
}
