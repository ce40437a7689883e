using System;
using System.ComponentModel;
using System.IO;
using System.Xml;


namespace Obvebex.MindFusion.Diagramming
{
    /// <summary>
    /// Defines a layer.
    /// </summary>
    /// <remarks>Layers are used to create a special order of objects in a diagram.
    /// Diagram typically contains at least one layer by default. All newly created
    /// objects are automatically placed in this layer. Layers are sorted by their 
    /// ZIndex property, which defines the order in which they are drawn. The Visible
    /// property defines whether a layer will be drawn at all. With the Locked property
    /// a layer can be made read-only. An interactive user won't be able to select, 
    /// resize, connect or otherwise modify items in a layer, which is locked. The 
    /// Layer class is primarilly used by the diagram's Add/RemoveActiveLayer and 
    /// Add/RemoveLayer functions.</remarks>
    /// <example><code>
    /// Layer back = new Layer();
    /// back.ZIndex = -1;
    /// back.Visible = true;
    /// back.Locked = true;
    /// diagram.Layers.Add(back);
    /// </code></example>
    public class Layer : INotifyPropertyChanged
    {
        int zIndex;
        bool locked;
        Diagram diagram;

        #region Properties

        /// <summary>
        /// Gets or sets the Z-Index of the layer. 
        /// </summary>
        /// <remarks>Layers, with higher Z-Index are drawn over layers with lower
        /// Z-Index.</remarks>
        public int ZIndex
        {
            get { return zIndex; }
            set
            {
                // Assigning the current value does nothing, so it neither invalidates the z-order
                // nor raises PropertyChanged.
                if (zIndex != value)
                {
                    zIndex = value;
                    // A layer not yet added to a diagram has no diagram to notify, so only the
                    // field and the event change.
                    if (diagram != null)
                        diagram.InvalidateZOrder();
                    OnPropertyChanged(new PropertyChangedEventArgs("ZIndex"));
                }
            }
        }

        /// <summary>
        /// Gets or sets whether a layer is visible.
        /// </summary>
        /// <remarks>Nodes and links in an invisible layer are not drawn on 
        /// the screen nor pritned.</remarks>
        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    // The field is set before the diagram is notified, so handlers of the
                    // visibility event already see the new value.
                    visible = value;
                    if (diagram != null)
                    {
                        diagram.SetDirty();
                        // The reported index comes from the diagram's Layers list; it is -1 if the
                        // layer holds a diagram reference but is not in that list.
                        diagram.RaiseLayerVisibilityChanged(new LayerEventArgs(this, diagram.Layers.IndexOf(this)));
                        diagram.Invalidate();
                    }
                    OnPropertyChanged(new PropertyChangedEventArgs("Visible"));
                }
            }
        }

        /// <summary>
        /// Layers start out visible, so a new layer is drawn until it is hidden explicitly.
        /// </summary>
        bool visible = true;

        /// <summary>
        /// Gets or sets whether a layer is locked.
        /// </summary>
        /// <remarks>Nodes and links in a locked layer are read-only.</remarks>
        public bool Locked
        {
            get { return locked; }
            set
            {
                if (locked != value)
                {
                    locked = value;
                    if (diagram != null)
                        diagram.SetDirty();
                    OnPropertyChanged(new PropertyChangedEventArgs("Locked"));
                }
            }
        }

        /// <summary>
        /// Gets or sets the title of the layer.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                if (title != value)
                {
                    title = value;
                    if (diagram != null)
                        diagram.SetDirty();
                    OnPropertyChanged(new PropertyChangedEventArgs("Title"));
                }
            }
        }

        /// <summary>
        /// Title starts as an empty string, not null, so saving a layer that was never given a
        /// title still has a string to write.
        /// </summary>
        string title = "";

        /// <summary>
        /// Gets or sets the diagram instance that manages the layer.
        /// </summary>
        internal Diagram Diagram { get { return diagram; } set { diagram = value; } }

        #endregion

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        /// <summary>
        /// The XML loader reads these same four names back, so renaming one here breaks loading of
        /// saved files.
        /// </summary>
        internal void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            context.WriteInt(zIndex, "ZIndex", xmlElement);
            context.WriteBool(visible, "Visible", xmlElement);
            context.WriteBool(locked, "Locked", xmlElement);
            context.WriteString(title, "Title", xmlElement);
        }

        /// <summary>
        /// This assigns the fields directly, so loading neither marks the diagram dirty nor raises
        /// PropertyChanged.
        /// </summary>
        internal void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            zIndex = context.ReadInt("ZIndex", xmlElement);
            visible = context.ReadBool("Visible", xmlElement);
            locked = context.ReadBool("Locked", xmlElement);
            title = context.ReadString("Title", xmlElement);
        }

        /// <summary>
        /// The binary layout is fixed by order alone: int z-index, visible, locked, then title.
        /// LoadFrom must read in exactly this order.
        /// </summary>
        internal void SaveTo(BinaryWriter writer, PersistContext context)
        {
            writer.Write(zIndex);
            writer.Write(visible);
            writer.Write(locked);
            writer.Write(title);
        }

        internal void LoadFrom(BinaryReader reader, PersistContext context)
        {
            zIndex = reader.ReadInt32();
            visible = reader.ReadBoolean();
            locked = reader.ReadBoolean();
            title = reader.ReadString();
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
