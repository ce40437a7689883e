/*
 * Represents one row of a tree shown inside a tree-view node, with a label, an optional image,
 * label and background brushes, child items and the incoming and outgoing diagram links attached
 * to the row. DrawTreePath runs a depth-first pass that stores each item's bounds relative to the
 * node, fills row backgrounds and draws connector lines. Draw then paints expand buttons, images
 * and labels into those bounds. Hit testing, edit rectangles and width measurement read the same
 * bounds or repeat the same top-to-bottom stacking of row heights. The rest saves and loads the
 * item in binary, XML and JSON form, and copies its state to and from a TreeViewItemProperties
 * tree for undo.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;

using Obvebex.MindFusion.Common;
using Obvebex.MindFusion.Diagramming.Visitors;
using System.ComponentModel;
using Obvebex.MindFusion.Drawing;
using Obvebex.MindFusion.Text;
using Bitmap = System.Drawing.Bitmap;
using Obvebex.MindFusion.Json;
using Brush = Obvebex.MindFusion.Drawing.Brush;
using SolidBrush = Obvebex.MindFusion.Drawing.SolidBrush;
using Pen = System.Drawing.Pen;

namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// An item in a TreeViewNode instance.
    /// </summary>
	public class TreeViewItem: INotifyPropertyChanged, IPersists, InplaceEditable
    {
        #region Constructors

        /// <summary>
        /// Initializes an empty instance of the TreeViewItem class.
        /// </summary>
        public TreeViewItem()
            : this("item")
        {
        }

        /// <summary>
        /// Initializes a new instance of the TreeViewItem class, using
        /// the specified label.
        /// </summary>
        /// <param name="label">A string that identifies this item.</param>
        public TreeViewItem(string label)
        {
            this.label = label;
            // New items start expanded, so children added later are visible at once.
            expanded = true;
            children = new BindingList<TreeViewItem>();
            // The handler sets Parent on every added child and raises PropertyChanged for
            // "Children".
            children.ListChanged += new ListChangedEventHandler(children_ListChanged);
            incomingLinks = new DiagramLinkCollection();
            outgoingLinks = new DiagramLinkCollection();
            // A null brush or font makes Draw fall back to the ambient values passed in, and then
            // to black Arial 8.
            labelBrush = null;
            labelFont = null;

            // This options object is reused and reconfigured by each UpdateTextLayout call.
            txOptions = new LayoutOptions();
        }

        /// <summary>
        /// Initializes an new instance of the TreeViewItem class.
        /// Properties are copied from specified template item.
        /// </summary>
        /// <param name="prototype">The template item to copy from.</param>
        public TreeViewItem(TreeViewItem prototype)
        {
            label = prototype.label;
            expanded = prototype.expanded;

            // The handler is attached before the clones are added, so each clone gets this item
            // as its parent.
            children = new BindingList<TreeViewItem>();
            children.ListChanged += new ListChangedEventHandler(children_ListChanged);
            foreach (TreeViewItem child in prototype.children)
                children.Add(new TreeViewItem(child));

            // The clone starts with empty link collections. Height keeps its default of 8, and
            // image, imageUrl, tag and background brush are not taken from the prototype.
            incomingLinks = new DiagramLinkCollection();
            outgoingLinks = new DiagramLinkCollection();

            labelBrush = prototype.labelBrush;
            labelFont = prototype.labelFont;

            txOptions = new LayoutOptions();
        }

        #endregion

        #region Auxiliary methods

        /// <summary>
        /// Paint the treeview item and its children
        /// </summary>
        internal void Draw(IGraphics graphics,
            RectangleF clip, MeasureUnit graphicsUnit,
            Font ambientFont, Brush ambientBrush)
        {
            // Only the vertical extent is tested against the clip. An off-screen row skips its own
            // painting but still recurses below, because its children may lie inside the clip.
            if (bounds.Bottom > clip.Top && bounds.Y < clip.Bottom)
            {
                RectangleF textBounds = bounds;
                // Offsets are in millimetres converted to the graphics unit. The label starts 3 mm
                // in from bounds.X, plus another half millimetre and the image width when an image
                // is shown.
                float unit = Constants.GetMillimeter(graphicsUnit);
                float offset = 3 * unit;

                // The expand button is drawn only for items that have children, and only when its
                // own icon rectangle intersects the clip.
                if (children.Count > 0)
                {
                    RectangleF iconRect =
                        InternalUtils.GetIconRect(textBounds, graphicsUnit);
                    if (iconRect.Bottom > clip.Top && iconRect.Y < clip.Bottom)
                        InternalUtils.DrawExpandButton(graphics, expanded, iconRect, graphicsUnit, null);
                }

                // The image keeps its pixel size converted to the graphics unit and is centred
                // vertically. For a row 20 high and an image 10 high, imageY = Y + 10 - 5 = Y + 5.
                if (image != null)
                {
                    offset += unit / 2F;
                    float pixel = Constants.GetPixel(graphicsUnit);

                    float imageWidth = image.Size.Width * pixel;
                    float imageHeight = image.Size.Height * pixel;

                    float imageX = bounds.X + offset;
                    float imageY = bounds.Y +
                        bounds.Height / 2F - imageHeight / 2F;

                    InternalUtils.DrawImage(
                        graphics, image,
                        new RectangleF(imageX, imageY,
                            imageWidth, imageHeight),
                        ImageAlign.Stretch, 100F);

                    offset += imageWidth;
                }

                textBounds.X += offset;
                textBounds.Width -= offset;

                // The font fallback order is labelFont, then ambientFont, then a new Arial 8. Only
                // that last font is owned here, so the flag ensures only it is disposed.
                bool dispFont = false;
                Font font = labelFont;
                if (font == null) font = ambientFont;
                if (font == null)
                {
                    font = new Font("Arial", 8F);
                    dispFont = true;
                }

                Brush labelBr = labelBrush;
                if (labelBr == null) labelBr = ambientBrush;
                if (labelBr == null) labelBr = new SolidBrush(Color.Black);

                using (var brush = labelBr.CreateGdiBrush(textBounds))
                {
                    using (var format = new StringFormat())
                    {
                        format.LineAlignment = StringAlignment.Center;
                        format.Alignment = StringAlignment.Near;

                        // The styled layout is built once, at the origin and with the size of
                        // textBounds, then drawn shifted to textBounds.X/Y. It stays cached across
                        // later draws until InvalidateTextLayout clears it, even if the font or
                        // width changes.
                        if (enableStyledText)
                        {
                            UpdateTextLayout(font, graphicsUnit,
                                new RectangleF(0, 0, textBounds.Width, textBounds.Height));

                            using (var strFormat = new StringFormat())
                            {
                                strFormat.Alignment = StringAlignment.Near;
                                strFormat.LineAlignment = StringAlignment.Near;
                                txLayout.Draw(textBounds.X, textBounds.Y,
                                    new RenderTextCallback(DrawText),
                                    new DrawTextHint(graphics, font, brush, strFormat, true));
                            }
                        }
                        else graphics.DrawString(label, font, brush, textBounds, format);
                    }
                }

                if (dispFont) font.Dispose();
            }

            // Children are painted only under an expanded item, whatever the result of this item's
            // own clip test.
            if (expanded)
            {
                for (int i = 0; i < children.Count; i++)
                    children[i].Draw(graphics,
                        clip, graphicsUnit, ambientFont, ambientBrush);
            }
        }

        /// <summary>
        /// Clearing ftext is what makes the next UpdateTextLayout rebuild the layout, now with the
        /// new styled-text flag in effect.
        /// </summary>
        internal void InvalidateTextLayout(bool enableStyledText)
        {
            this.enableStyledText = enableStyledText;
            ftext = null;
            txLayout = null;
        }

        private void UpdateTextLayout(Font font, MeasureUnit unit, RectangleF rect)
        {
            // A non-null ftext marks the cached layout as current.
            if (ftext != null) return;

            var graphics = Diagram.CreateMeasureGraphics(unit);
            ftext = new StyledText();
            ftext.Setup(label, graphics, font);

            // These settings give a single unwrapped line, left-aligned and vertically centred in
            // the rectangle.
            txOptions.LineDistance = 0;
            txOptions.Alignment = StringAlignment.Near;
            txOptions.LineAlignment = StringAlignment.Center;
            txOptions.NoWrap = true;
            txOptions.SplitWords = false;

            txLayout = new Text.Layout();
            txLayout.LayoutInRectangle(ftext, rect, txOptions, graphics, font);

            graphics.Dispose();
        }

        /// <summary>
        /// Does the same layout as UpdateTextLayout but with local objects, so measuring never
        /// replaces the cached layout used for drawing. It returns the size of the laid-out text
        /// placed at the origin.
        /// </summary>
        private SizeF MeasureTextLayout(Font font, MeasureUnit unit, RectangleF rect)
        {
            var graphics = Diagram.CreateMeasureGraphics(unit);
            var ftext = new StyledText();
            ftext.Setup(label, graphics, font);

            var txOptions = new LayoutOptions();
            txOptions.LineDistance = 0;
            txOptions.Alignment = StringAlignment.Near;
            txOptions.LineAlignment = StringAlignment.Center;
            txOptions.NoWrap = true;
            txOptions.SplitWords = false;

            var txLayout = new Text.Layout();
            txLayout.LayoutInRectangle(ftext, rect, txOptions, graphics, font);
            var renderHint = new DrawTextHint(graphics, font, Brushes.Black, StringFormat.GenericDefault, false);
            var size = txLayout.GetBounds(0, 0, renderHint).Size;
            graphics.Dispose();
            return size;
        }

        /// <summary>
        /// This is the callback handed to txLayout.Draw. It draws a text chunk at the top-left of
        /// its destination using the graphics, font, brush and format carried in the hint.
        /// </summary>
        private void DrawText(string textChunk, RectangleF dest, DrawTextHint hint)
        {
            hint.Graphics.DrawString(textChunk, hint.Font, hint.Brush,
                dest.Location, hint.Format);
        }

        /// <summary>
        /// This method scans recursively the tree of child items drwaing
        /// the ties between this item and its child items.
        /// </summary>
        internal float DrawTreePath(IGraphics graphics,
            float x, float y, float offset, RectangleF clip,
            MeasureUnit graphicsUnit, int depth, Pen pen)
        {
            // halfUnit is where, below y, the vertical connector to the children starts. For
            // height 8, label height 4 and unit 1: 4 + 2 + 1 = 7. When the row is shorter than the
            // label, for example height 3, it becomes 3 + 0.5 = 3.5. The label is measured in
            // Arial 8 whatever labelFont is.
            float unit = Constants.GetMillimeter(graphicsUnit);
            SizeF lSize = graphics.MeasureString(label, new Font("Arial", 8F));
            float halfUnit = height / 2F + lSize.Height / 2F + unit;
            if (height < lSize.Height) halfUnit = height + unit / 2F;

            // ownHeight grows by the returned subtree height of each child while expanded. A row
            // of 8 with two leaf children of 8 returns 24, and the caller uses that value to place
            // the next sibling.
            float ownHeight = height;

            float scrollerWidth =
                Constants.GetScrollerWdt(graphicsUnit);

            // bounds spans from x to the right edge of the clip minus the scroller width. Draw,
            // HitTestExpander, GetEditRect and GetLongestLabel all rely on this stored value.
            bounds = new RectangleF(
                x, y, clip.Right - x - scrollerWidth, ownHeight);

            if (Brush != null)
            {
                using (var brush = Brush.CreateGdiBrush(bounds))
                {
                    graphics.FillRectangle(brush, bounds);
                }
            }

            if (expanded)
            {
                depth++;
                for (int i = 0; i < children.Count; i++)
                {
                    TreeViewItem item = children[i];
                    // Each child is indented by one more offset and placed below everything
                    // already stacked under this item.
                    ownHeight += item.DrawTreePath(
                        graphics, x + offset, y + ownHeight, offset, clip,
                        graphicsUnit, depth, pen);
                }

                // The children have just been laid out, so lastChild.bounds is current. The
                // vertical line runs from halfUnit below this row's top down to the centre of the
                // last child's icon rectangle.
                if (children.Count > 0)
                {
                    TreeViewItem lastChild = children[children.Count - 1];

                    RectangleF clRect =
                        InternalUtils.GetIconRect(lastChild.bounds, graphicsUnit);
                    PointF clCenter = InternalUtils.GetCenter(clRect);
                    PointF start = new PointF(clCenter.X, y + halfUnit);
                    graphics.DrawLine(pen, start, clCenter);
                }
            }

            // A horizontal stub 2.2 mm long is drawn to the right of the expander rectangle's
            // centre, for every item whether or not it has children.
            RectangleF toggleRect =
                InternalUtils.GetExpanderRect(bounds, graphics, graphicsUnit);
            PointF center = InternalUtils.GetCenter(toggleRect);
            graphics.DrawLine(pen, center,
                new PointF(center.X + 2.2F * unit, center.Y));

            return ownHeight;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value determining the height of extent
        /// that is corresponding to this item
        /// </summary>
        public float Height
        {
            get { return height; }
            set
            {
                // Assigning the same height returns early. The setter never raises
                // PropertyChanged.
                if (height == value) return;
                height = value;
            }
        }

        /// <summary>
        /// Finds the item that contain specified point.
        /// </summary>
        internal float ItemFromPoint(PointF point, float y, out TreeViewItem result)
        {
            // y is this row's top. A hit needs y < point.Y <= y + height. The return value is the
            // height consumed, so the caller can advance y past this subtree. For example, with y
            // = 0, rows of 8 and point.Y = 12, this row misses and the first child, tested at y =
            // 8, hits; the call returns 16.
            result = null;
            float childHeight = height;
            if (y < point.Y && point.Y <= y + childHeight)
            {
                result = this;
                return childHeight;
            }

            // Collapsed items contribute only their own row, so hidden children are never hit.
            if (expanded)
            {
                foreach (TreeViewItem child in children)
                {
                    childHeight += child.ItemFromPoint(point, y + childHeight, out result);
                    if (result != null) return childHeight;
                }
            }

            return childHeight;
        }

        /// <summary>
        /// Finds the item, which corresponds to the specified index
        /// </summary>
        internal TreeViewItem ItemFromIndex(int index)
        {
            // A pre-order depth-first search that also looks inside collapsed items. It returns
            // the first match, or null.
            if (index == this.index) return this;
            foreach (TreeViewItem child in children)
            {
                var result = child.ItemFromIndex(index);
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// Performs hit test of the given point on the items expander
        /// </summary>
        internal bool HitTestExpander(PointF point, MeasureUnit unit)
        {
            // The test uses the bounds stored by the last DrawTreePath.
            return InternalUtils.GetIconRect(bounds, unit).Contains(point);
        }

        /// <summary>
        /// Finds the client rectangle of the item we are looking for.
        /// In fact this rectangle is the parent rectangle under the expanded parent
        /// child lists. This is because the children are drawn in its parents.
        /// </summary>
        internal float GetItemRect(TreeViewItem treeItem, float y, RectangleF nodeBounds,
            RectangleF parentBounds, bool collapsed, out RectangleF result)
        {
            // Rows are stacked as in ItemFromPoint, with X and Width taken from nodeBounds. An
            // item hidden under a collapsed ancestor resolves to the row of the outermost
            // collapsed ancestor, because parentBounds is passed down unchanged once collapsed is
            // true.
            result = RectangleF.Empty;
            float localHeight = height;
            RectangleF localBounds = nodeBounds;
            localBounds.Y = y;
            localBounds.Height = localHeight;
            if (treeItem == this)
            {
                result = collapsed ? parentBounds : localBounds;

                return localHeight;
            }

            // collChildren is true when this item or any ancestor is collapsed. Hidden children
            // then add 0 height, so later siblings keep their visible positions.
            bool collChildren = collapsed || !Expanded;
            foreach (TreeViewItem child in children)
            {
                float childHeight =
                    child.GetItemRect(treeItem, y + localHeight, nodeBounds,
                            collapsed ? parentBounds : localBounds, collChildren, out result);
                localHeight += collChildren ? 0 : childHeight;
                if (result != RectangleF.Empty) return localHeight;
            }

            return localHeight;
        }

        /// <summary>
        /// This item's own expanded flag is not changed. The call forwards only to the incoming
        /// links (incm true) or only to the outgoing links (incm false), for this item and every
        /// descendant, collapsed ones included.
        /// </summary>
        internal void Expand(bool incm)
        {
            if (incm)
            {
                for (int i = 0; i < incomingLinks.Count; i++) 
                    incomingLinks[i].Expand(incm);
            }
            else
            {
                for (int i = 0; i < outgoingLinks.Count; i++)
                    outgoingLinks[i].Expand(incm);
            }
            
            for (int i = 0; i < children.Count; i++) 
                children[i].Expand(incm);
        }

        /// <summary>
        /// Mirrors Expand. It forwards Collapse to the chosen link direction across the whole
        /// subtree and leaves every item's expanded flag as it is.
        /// </summary>
        internal void Collapse(bool incm)
        {
            if (incm)
            {
                for (int i = 0; i < incomingLinks.Count; i++)
                    incomingLinks[i].Collapse(incm);
            }
            else
            {
                for (int i = 0; i < outgoingLinks.Count; i++)
                    outgoingLinks[i].Collapse(incm);
            }
           
            for (int i = 0; i < children.Count; i++)
                children[i].Collapse(incm);
        }

        /// <summary>
        /// Passes the visitor through the links of this item and all descendants. Incoming links go
        /// first, then outgoing links, then children in order.
        /// </summary>
        internal void VisitHierarchy(ItemVisitor visitor)
        {
            foreach (DiagramLink link in incomingLinks)
                link.VisitHierarchy(visitor);

            foreach (DiagramLink link in outgoingLinks)
                link.VisitHierarchy(visitor);

            foreach (TreeViewItem child in children)
                child.VisitHierarchy(visitor);
        }

        /// <summary>
        /// Hands each link of the subtree straight to the visitor, in both directions.
        /// </summary>
        internal void VisitLinks(ItemVisitor visitor)
        {
            foreach (DiagramLink link in incomingLinks)
                visitor.Accept(link);
            foreach (DiagramLink link in outgoingLinks)
                visitor.Accept(link);

            foreach (TreeViewItem child in children)
                child.VisitLinks(visitor);
        }

        /// <summary>
        /// Incoming links go to incmVstr and outgoing links to outgVstr, recursively.
        /// </summary>
        internal void VisitLinks(ItemVisitor outgVstr, ItemVisitor incmVstr)
        {
            foreach (DiagramLink link in incomingLinks)
                incmVstr.Accept(link);
            foreach (DiagramLink link in outgoingLinks)
                outgVstr.Accept(link);

            foreach (TreeViewItem child in children)
                child.VisitLinks(outgVstr, incmVstr);
        }

        internal void VisitLinks(ItemVisitor outgVstr, ItemVisitor incmVstr,
            DiagramLinkCollection excluded)
        {
            // Links found in excluded are skipped in both directions, at every level of the
            // subtree.
            foreach (DiagramLink link in incomingLinks)
                if (!excluded.Contains(link)) incmVstr.Accept(link);
            foreach (DiagramLink link in outgoingLinks)
                if (!excluded.Contains(link)) outgVstr.Accept(link);

            foreach (TreeViewItem child in children)
                child.VisitLinks(outgVstr, incmVstr, excluded);
        }

        internal void AddIncomingLink(DiagramLink link)
        {
            // The Contains check keeps each link at most once per collection.
            if (!incomingLinks.Contains(link)) incomingLinks.Add(link);
        }

        internal void AddOutgoingLink(DiagramLink link)
        {
            if (!outgoingLinks.Contains(link)) outgoingLinks.Add(link);
        }

        internal void RemoveIncomingLink(DiagramLink link)
        {
            // Removing a link that is not present does nothing.
            if (incomingLinks.Contains(link)) incomingLinks.Remove(link);
        }

        internal void RemoveOutgoingLink(DiagramLink link)
        {
            if (outgoingLinks.Contains(link)) outgoingLinks.Remove(link);
        }

        /// <summary>
        /// Collects outgoing links from the whole subtree into the caller's collection, skipping
        /// any it already holds. Collapsed items are included.
        /// </summary>
        internal void GetOutgoingLinks(DiagramLinkCollection links)
        {
            foreach (DiagramLink link in outgoingLinks)
                if (!links.Contains(link)) links.Add(link);

            foreach (TreeViewItem child in children)
                child.GetOutgoingLinks(links);
        }

        internal void GetIncomingLinks(DiagramLinkCollection links)
        {
            foreach (DiagramLink link in incomingLinks)
                if (!links.Contains(link)) links.Add(link);

            foreach (TreeViewItem child in children)
                child.GetIncomingLinks(links);
        }

        /// <summary>
        /// Only additions touch Parent; a removed child keeps its Parent value. PropertyChanged for
        /// "Children" is raised for every kind of list change.
        /// </summary>
        private void children_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    children[e.NewIndex].parent = this;
                    break;
            }


            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Children"));
        }

        #endregion

        #region IPersist Members

        int IPersists.GetClassId()
        {
            return ClassId;
        }

        void IPersists.SaveTo(System.IO.BinaryWriter writer, PersistContext context)
        {
            // The write order here must match the read order in LoadFrom. Reference ids 1 to 4
            // must match the cases in SetReference.
            writer.Write(expanded);
            writer.Write(height);

            context.SaveImage(image);
            writer.Write(label);
            context.SaveReference(this, incomingLinks, 1);
            context.SaveReference(this, outgoingLinks, 2);

            // Save Tag

            bool isSerializable = false;
            // A bool flag precedes the tag, so a reader knows whether tag data follows. A null tag
            // or a non-serializable tag type writes only false.
            if (tag != null)
                isSerializable = tag.GetType().IsSerializable;
            writer.Write(isSerializable);
            if (isSerializable) context.SaveTag(tag);

            // Save LabelFont

            context.SaveFont(labelFont);

            // Save LabelBrush
            context.SaveReference(this, new GfxSerializer(labelBrush), 3);

            // Save brush
            context.SaveReference(this, new GfxSerializer(brush), 4);
        }

        void IPersists.LoadFrom(System.IO.BinaryReader reader, PersistContext context)
        {
            // The version is looked up under the owning node's key "std:TreeViewNode". Its entry
            // must exist in the version table.
            int itemVersion = (int)context.VersionTable["std:TreeViewNode"];

            expanded = reader.ReadBoolean();
            height = reader.ReadSingle();

            image = context.LoadImage();
            label = reader.ReadString();
            // These two calls read the incoming and outgoing link references saved as ids 1 and 2.
            // The collections are assigned later through SetReference.
            context.LoadReference(this);
            context.LoadReference(this);

            // Load Tag

            tag = null;
            bool isSerializable = reader.ReadBoolean();
            if (isSerializable) tag = context.LoadTag();

            // Load LabelFont

            if (itemVersion > 1)
            {
                labelFont = context.LoadFont();
                // Files older than version 50 store a colour instead of a brush reference. A
                // colour with all four channels at zero maps to no label brush.
                if (context.FileVersion < 50)
                {
                    Color dummy = context.LoadColor();
                    if (dummy.A == 0 &&
                        dummy.R == 0 &&
                        dummy.G == 0 &&
                        dummy.B == 0)
                        labelBrush = null;
                    else
                        labelBrush = new SolidBrush(dummy);
                }
                else
                {
                    context.LoadReference(this);
                }
            }

            // Streams at item version 4 or lower have no background brush reference, so the brush
            // is left unchanged.
            if (itemVersion > 4)
            {
                context.LoadReference(this);
            }
        }

        void IPersists.SetReference(int refId, object obj, PersistContext ctx)
        {
            switch (refId)
            {
                // The ids match those passed to SaveReference in SaveTo. For 3 and 4, the as cast
                // stores null when the object is not a Brush.
                case 1: incomingLinks = (DiagramLinkCollection)obj; break;
                case 2: outgoingLinks = (DiagramLinkCollection)obj; break;
                case 3:
                    labelBrush = obj as Brush;
                    break;
                case 4:
                    brush = obj as Brush;
                    break;
            }
        }

        internal void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            // imageUrl is saved here and in JSON but not in the binary format.
            context.WriteFloat(height, "Height", xmlElement);
            context.WriteBool(expanded, "Expanded", xmlElement);
            context.WriteString(label, "Label", xmlElement);
            context.WriteImage(image, "Image", xmlElement);
            context.WriteString(imageUrl, "ImageUrl", xmlElement);
            context.WriteTag(this, tag, "Tag", xmlElement);
            context.WriteFont(labelFont, "LabelFont", xmlElement);
            context.WriteBrush(labelBrush, "LabelBrush", xmlElement);
            context.WriteBrush(brush, "Brush", xmlElement);
        }

        internal void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            int itemVersion = context.ClassVersion;

            height = context.ReadFloat("Height", xmlElement);
            // Expanded and Label are set through their properties, so listeners get
            // PropertyChanged. The other fields are set directly and raise nothing.
            Expanded = context.ReadBool("Expanded", xmlElement);
            Label = context.ReadString("Label", xmlElement);
            image = context.ReadImage("Image", xmlElement);
            imageUrl = context.ReadString("ImageUrl", xmlElement);

            // Load Tag
            tag = context.ReadTag(this, "Tag", xmlElement);

            // Load Font

            if (itemVersion > 1)
            {
                labelFont = context.ReadFont("LabelFont", xmlElement);

                // Files older than version 16 store a LabelColor instead of a brush. An empty
                // colour means no label brush.
                if (context.FileVersion < 16)
                {
                    Color dummy = context.ReadColor("LabelColor", xmlElement);
                    if (dummy.IsEmpty)
                        labelBrush = null;
                    else
                        labelBrush = new SolidBrush(dummy);
                }
                else
                {
                    labelBrush = context.ReadBrush("LabelBrush", xmlElement);
                }
            }

            // The background brush is read whatever the item version is.
            brush = context.ReadBrush("Brush", xmlElement);
        }

        internal void LoadFromJson(JsonObject obj, JsonPersistContext context)
        {
            // Every key is optional, and a missing key leaves the current value in place.
            if (obj.GetValue("height") != null)
                Height = (float)obj["height"];
            if (obj.GetValue("expanded") != null)
                Expanded = (bool)obj["expanded"];
            if (obj.GetValue("label") != null)
                Label = (string)obj["label"];
            if (obj.GetValue("imageLocation") != null)
                ImageUrl = obj["imageLocation"].ToString();
            if (obj.GetValue("imageIndex") != null)
                image = context.ReadImage(obj["imageIndex"]);
            // When both imageIndex and imageData are present, imageData wins because it is read
            // second.
            if (obj.GetValue("imageData") != null)
                image = context.ReadImage(obj["imageData"]);
            
            // Unlike the other keys, the tag is read even when absent from the object.
            Tag = context.ReadTag(this, obj["tag"], "Tag");
            if (obj.GetValue("labelFont") != null)
                labelFont = context.ReadFont((JsonObject)obj["labelFont"]);
            if (obj.GetValue("labelBrush") != null)
                labelBrush = context.ReadBrushColor(obj["labelBrush"]);
            if (obj.GetValue("brush") != null)
                brush = context.ReadBrush(obj["brush"]);
        }

        internal void SaveToJson(JsonObject obj, JsonPersistContext context)
        {
            obj.Add("height", height);
            obj.Add("expanded", expanded);
            obj.Add("label", label);

            obj.Add("imageLocation", ImageUrl);
            // Depending on context.InplaceImages, the image is written under imageData or under
            // imageIndex. LoadFromJson accepts either key.
            if (Image != null)
                obj.Add(context.InplaceImages ?  "imageData" : "imageIndex", context.WriteImage(Image));

            obj.Add("tag", context.WriteTag(this, Tag, "Tag"));
            obj.Add("labelFont", context.WriteFont(labelFont));
            // The label brush goes through the colour writer, matching ReadBrushColor on load.
            obj.Add("labelBrush", context.WriteBrushColor(labelBrush));
            obj.Add("brush", context.WriteBrush(brush));
        }

        #endregion

        #region Save/Restore local extent

        internal TreeViewItemProperties CreateProperties()
        {
            return new TreeViewItemProperties();
        }

        /// <summary>
        /// Each child's snapshot is keyed by the child instance, so the same objects can be
        /// reattached on restore. childOrder records their order, which the dictionary does not
        /// keep.
        /// </summary>
        internal void SaveProperties(TreeViewItemProperties props)
        {
            props.expanded = expanded;
            props.height = height;
            props.image = image;
            props.imageUrl = imageUrl;
            props.label = label;
            props.labelBrush = labelBrush;
            props.labelFont = labelFont;

            foreach (TreeViewItem child in children)
            {
                TreeViewItemProperties childProps =
                    child.CreateProperties();
                props.children[child] = childProps;
                props.childOrder.Add(child);
                child.SaveProperties(childProps);
            }
        }

        internal void RestoreProperties(TreeViewItemProperties props)
        {
            expanded = props.expanded;
            height = props.height;
            image = props.image;
            imageUrl = props.imageUrl;
            label = props.label;
            labelBrush = props.labelBrush;
            labelFont = props.labelFont;

            // The list is cleared and refilled from childOrder, so each Add sets Parent again and
            // fires "Children". Children added after the snapshot are dropped. Fields are assigned
            // directly without PropertyChanged, and brush and tag are not part of the snapshot.
            children.Clear();
            foreach (TreeViewItem child in props.childOrder)
            {
                children.Add(child);
                TreeViewItemProperties childProps = props.children[child];
                child.RestoreProperties(childProps);
            }
        }

        #endregion

        /// <summary>
        /// Gets all items that are directly connected as descendants of this.
        /// </summary>
        public System.Collections.Generic.IList<TreeViewItem> Children
        {
            // The BindingList itself is returned, so Add and Remove by callers go through
            // children_ListChanged.
            get { return children; }
        }

        /// <summary>
        /// Gets/sets the label text of the item.
        /// </summary>
        public string Label
        {
            get { return label; }
            set
            {
                if (label != value)
                {
                    label = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Label"));
                }
            }
        }

        /// <summary>
        /// Gets/sets the brush used to draw the item label.
        /// </summary>
        public Brush LabelBrush
        {
            get { return labelBrush; }
            set
            {
                if (labelBrush != value)
                {
                    labelBrush = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("LabelBrush"));
                }
            }
        }

        /// <summary>
        /// Gets/sets the font used to draw the item label.
        /// </summary>
        public Font LabelFont
        {
            get { return labelFont; }
            set
            {
                if (labelFont != value)
                {
                    labelFont = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("LabelFont"));
                }
            }
        }

        /// <summary>
        /// Gets/sets the flag determining if child items are visible or not.
        /// </summary>
        public bool Expanded
        {
            get { return expanded; }
            set
            {
                if (expanded != value)
                {
                    expanded = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Expanded"));
                }
            }
        }

        /// <summary>
        /// Stored relative to the owning node's top-left corner. GetEditRect adds node.Bounds to
        /// convert it to diagram coordinates.
        /// </summary>
        internal RectangleF bounds = RectangleF.Empty;
        /// <summary>
        /// Row height in the node's measure unit. It is also the fallback used by the copy
        /// constructor.
        /// </summary>
        private float height = 8;
        /// <summary>
        /// Defaults to -1 until assigned through Index. ItemFromIndex compares against this value.
        /// </summary>
        private int index = -1;
        /// <summary>
        /// Holds link collection of links pointed toward this item
        /// </summary>
        public DiagramLinkCollection IncomingLinks
        {
            get { return incomingLinks; }
        }

        /// <summary>
        /// Holds link collection of links pointed outward from this item
        /// </summary>
        public DiagramLinkCollection OutgoingLinks
        {
            get { return outgoingLinks; }
        }

        internal int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// Holds the image which corresponds to this item
        /// </summary>
        public Image Image
        {
            get { return image; }
            // Setting the image raises no PropertyChanged.
            set { image = value; }
        }

        /// <summary>
        /// Holds the relocation url of the image which corresponds to this item
        /// </summary>
        public string ImageUrl
        {
            get { return imageUrl; }
            set { imageUrl = value; }
        }

        /// <summary>
        /// Gets or sets user data object that is associated with the item.
        /// </summary>
        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        /// <summary>
        /// Gets the item that has this as its child.
        /// </summary>
        public TreeViewItem Parent
        {
            get { return parent; }
        }

        /// <summary>
        /// Holds the brush used to paint background area of this item
        /// </summary>
        public Brush Brush
        {
            get { return brush; }
            set { brush = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region InplaceEditable Members

        string InplaceEditable.GetTextToEdit()
        {
            return label;
        }

        void InplaceEditable.SetEditedText(string newText)
        {
            Label = newText;
        }

        /// <summary>
        /// The cast throws InvalidCastException if item is not a TreeViewNode. The node-relative
        /// bounds are offset by the node's origin and then rotated about the node centre by its
        /// RotationAngle.
        /// </summary>
        RectangleF InplaceEditable.GetEditRect(DiagramItem item, PointF mousePosition)
        {
            TreeViewNode node = (TreeViewNode)item;
            RectangleF itBounds = new RectangleF(
                bounds.X + node.Bounds.X, bounds.Y + node.Bounds.Y,
                bounds.Width, bounds.Height);

            return InternalUtils.RotateRect(itBounds, node.GetCenter(), node.RotationAngle);
        }

        #endregion

        /// <summary>
        /// Returns a full size, width and height. It uses labelFont, or else diagramFont, and
        /// returns SizeF.Empty when there is no font or the label is null or empty.
        /// </summary>
        internal SizeF GetLabelWidth(MeasureUnit unit, Font diagramFont)
        {
            Font font = labelFont ?? diagramFont;

            if (font == null || string.IsNullOrEmpty(label)) return SizeF.Empty;

            SizeF textSize = Diagram.MeasureString(label, font,
                int.MaxValue, new StringFormat(), unit);

            // With styled text, the plain size is doubled to give the layout room, and the
            // layout's own bounds are returned. For example, a plain size of 40×10 is laid out in
            // 80×20.
            if (enableStyledText)
            {
                RectangleF textBounds = new RectangleF(new PointF(0, 0), textSize);
                textBounds.Width *= 2;
                textBounds.Height *= 2;
                textSize = MeasureTextLayout(font, unit, textBounds);
            }

            return textSize;
        }

        /// <summary>
        /// This method calculates the longest children labels summ of specified ite,
        /// using the specified unit.
        /// </summary>
        internal float GetLongestLabel(GdiGraphics gr,
            MeasureUnit unit, Font diagramFont)
        {
            // Computes the right edge of the widest row as bounds.X + label width + expander width
            // + image width. It takes the maximum over every descendant, collapsed ones included,
            // so bounds must come from a recent DrawTreePath.
            var labelSize = GetLabelWidth(unit, diagramFont);
            var expanderSize =
                InternalUtils.GetExpanderRect(bounds, gr, unit).Size;
            float maximum = bounds.X + labelSize.Width + expanderSize.Width;
            float childMaximum = 0;

            if (image != null)
                maximum += image.Width * Constants.GetPixel(unit);
            for (int i = 0; i < children.Count; i++)
                childMaximum = System.Math.Max(childMaximum,
                    children[i].GetLongestLabel(gr, unit, diagramFont));

            return System.Math.Max(childMaximum, maximum);
        }

        /// <summary>
        /// Calculates the client size which corresponds this item and
        /// all children items.
        /// </summary>
        internal SizeF GetItemsArea(IGraphics gr,
                MeasureUnit unit, Font diagramFont,
                float offset, float offsetChildItem)
        {
            // Unlike GetLongestLabel, this uses the offset passed in instead of stored bounds.
            // Each level indents by offsetChildItem plus the expander width. For example, with
            // offset 0, offsetChildItem 2 and an expander width of 3, children sit at 5 and
            // grandchildren at 10.
            SizeF lSize = GetLabelWidth(unit, diagramFont);
            SizeF eSize = InternalUtils.GetExpanderRect(bounds, gr, unit).Size;
            float itemWidth = offset + lSize.Width + eSize.Width;
            float itemHeight = height;
            float childrenWidth = 0;

            if (image != null)
                itemWidth += image.Width * Constants.GetPixel(unit);

            // Height sums only visible rows. Collapsed children add neither width nor height.
            if (expanded)
            {
                offset += offsetChildItem + eSize.Width;
                for (int i = 0; i < children.Count; i++)
                {
                    lSize = children[i].GetItemsArea(gr,
                        unit, diagramFont, offset, offsetChildItem);
                    childrenWidth = System.Math.Max(childrenWidth, lSize.Width);
                    itemHeight += lSize.Height;
                }
            }

            return new SizeF(System.Math.Max(childrenWidth, itemWidth), itemHeight);
        }

        /// <summary>
        /// Assigned only by children_ListChanged when this item is added to another item's
        /// Children.
        /// </summary>
        private TreeViewItem parent;
        private BindingList<TreeViewItem> children;
        private string label;
        private bool expanded;
        private DiagramLinkCollection incomingLinks;
        private DiagramLinkCollection outgoingLinks;
        private string imageUrl = "";
        private Image image;
        private Brush brush = null;
        private object tag;
        /// <summary>
        /// Set only through InvalidateTextLayout. It chooses between styled layout and plain
        /// DrawString in Draw and GetLabelWidth.
        /// </summary>
        private bool enableStyledText;
        internal const int ClassId = 54;

        /// <summary>
        /// ftext and txLayout form the cache built by UpdateTextLayout. Both are cleared together
        /// by InvalidateTextLayout.
        /// </summary>
        private Text.Text ftext;
        private Text.LayoutOptions txOptions;
        private Text.Layout txLayout;
        private Brush labelBrush;
        private Font labelFont;
    }
}
