using System;
using System.Drawing;

namespace Obvebex.MindFusion.Layout;

/// <summary>
/// param of an orthogonal graph layout.
/// </summary>
public class OrthogonalLayoutInfo
  {
  /// <summary>
  /// Defaults: 5 by 5 margins, undirected, refined grid, padding 15, minimal lane 10, bends
  /// minimized.
  /// </summary>
  private SizeF margins;
  private Boolean directed;
  /// <summary>
  /// When set, the grid is refined once before cell sizes are computed.
  /// </summary>
  private Boolean refine;
  private float padding;
  /// <summary>
  /// Used both as the extra cell spacing and as the lane offsets for link points.
  /// </summary>
  private float minLaneSize;
  /// <summary>
  /// When set, the bend minimizing drawing is used and Directed is not passed to it.
  /// </summary>
  private Boolean minimizeLinkBends;

  /// <summary>
  /// Initializes a new instance of OrthogonalLayoutInfo class.
  /// </summary>
  public OrthogonalLayoutInfo()
    {
    margins = new SizeF(5f, 5f);
    directed = false;
    refine = true;
    padding = 15f;
    minLaneSize = 10f;
    minimizeLinkBends = true;
    }

  /// <summary>
  /// Gets or sets a the layout margins size.
  /// </summary>
  public SizeF Margins
    {
    get { return margins; }
    set { margins = value; }
    }

  ///<summary>
  /// Gets or sets a value indicating whether the layout will achieve
  /// once direction links.
  /// </summary>
  public Boolean Directed
    {
    get { return directed; }
    set { directed = value; }
    }

  ///<summary>
  ///Gets or sets a value indicating whether the layout will refine the
  /// drawing grid.
  /// </summary>
  public Boolean Refine
    {
    get { return refine; }
    set { refine = value; }
    }

  /// <summary>
  /// Gets or sets a value indicating the layout padding.
  /// </summary>
  public float Padding
    {
    get { return padding; }
    set { padding = value; }
    }

  /// <summary>
  /// Gets or sets a value indicating the minimal lane size.
  /// </summary>
  public float MinLaneSize
    {
    get { return minLaneSize; }
    set { minLaneSize = value; }
    }

  /// <summary>
  /// Gets or sets a value indicating whether the layout will minimize link bends.
  /// </summary>
  public Boolean MinimizeLinkBends
    {
    get { return minimizeLinkBends; }
    set { minimizeLinkBends = value; }
    }
  }
