/*
 * Routes diagram links orthogonally through empty rectangular regions that each node keeps in its
 * runtime data, one list per side key ("Top", "Down", "Left", "Right") plus "AllSpaces". IsBended
 * tries IsBendedSecondary, and if that fails, restores the node lists from their
 * "Initial"-prefixed copies and tries once more. IsBendedSecondary picks an ordered list of
 * side-key pairs from the orientations and fixed endpoints. IsBendedSimple then tries each pair:
 * it chooses a region, bends the link through BendSimple, and, when endpoints are free, removes
 * the used regions so later links avoid them. LayoutRules and its subclasses keep object-keyed
 * rule tables that BuildKey and the validation methods read.
 */
using System;
using System.Collections;
using System.Drawing;
using Obvebex.MindFusion.Diagramming;

namespace Obvebex.MindFusion.Layout
{
	/// <summary>
	/// Stateless helpers; all state they read and consume lives in the nodes' RuntimeData
	/// hashtables.
	/// </summary>
	internal class OrthogonalBendLinks
	{
/// <summary>
/// Checks if the given link should be bended or not. Changes the runtimedata in Nodes.
/// </summary>
		public static bool IsBended(bool fixStartpts, Obvebex.MindFusion.Diagramming.Orientation startOrientation, Obvebex.MindFusion.Diagramming.Orientation endOrientation,ILink outLink)
		{
			// The first attempt uses the lists as they are now, which earlier bends may already
			// have shrunk.
			if(IsBendedSecondary(fixStartpts,startOrientation,endOrientation,outLink))
				return true;
			else
			{

				INode orgN = outLink.Origin;
				INode dstN = outLink.Destination;

//changing the runtime data in both nodes

				Hashtable clonedHash = new Hashtable(orgN.RuntimeData);
				// Enumerates a copy because the loop writes back into RuntimeData, and changing a
				// Hashtable while enumerating it throws. Each key K that has an "Initial"+K entry
				// gets a fresh clone of that list, e.g. "Top" is refilled from "InitialTop". Later
				// removals then change only the clone and leave the initial list intact.
				foreach(DictionaryEntry d in clonedHash)
				{
					if(orgN.RuntimeData.Contains("Initial"+d.Key.ToString()))
					{
						ArrayList arlst = (ArrayList)orgN.RuntimeData["Initial"+d.Key.ToString()];
						orgN.RuntimeData[d.Key]=arlst.Clone();
					}
				}
				// Same restore for the destination; for a self link this node was already restored
				// above.
				clonedHash = new Hashtable(dstN.RuntimeData);
				foreach(DictionaryEntry d in clonedHash)
				{
					if(dstN.RuntimeData.Contains("Initial"+d.Key.ToString()))
					{
						ArrayList arlst = (ArrayList)dstN.RuntimeData["Initial"+d.Key.ToString()];
						dstN.RuntimeData[d.Key]=arlst.Clone();
					}
				}

//calling the secondary method

				return IsBendedSecondary(fixStartpts,startOrientation,endOrientation,outLink);
			}
		}

/// <summary>
/// Checks if the fixed points link has any shapes to avoid or not
/// </summary>
		public static bool IsBendedFixedSecondary(ILink outL)
		{
			object keyOrgn,keyDstn;
			// Both ends must sit on or outside a bounds edge, or no bend is tried; intersect is
			// false, so only regions shared by both side lists qualify, except for self links.
			if(GetFixedSide(outL,true,out keyOrgn)&&
				GetFixedSide(outL,false,out keyDstn))
				return IsBendedSimple(true,false,keyOrgn.ToString(),keyDstn.ToString(),outL);
			return false;
		}

/// <summary>
/// Returns the proper side of the node in which the link is coming out or getting in
/// </summary>
		public static bool GetFixedSide(ILink outL, bool orgnFlag, out object Key)
		{
			// Key stays null when false is returned, meaning the endpoint lies strictly inside the
			// node bounds.
			Key=null;
			PointF pt;
			RectangleF boundBox;
			if(orgnFlag)
			{
				pt = outL.Points[0];
				boundBox = outL.Origin.Bounds;
			}
			else
			{
				pt = outL.Points[outL.Points.Count-1];
				boundBox = outL.Destination.Bounds;
			}

			// The tests run in a fixed order, so a corner point resolves to the first match. With
			// bounds Y 0..50 and X 0..100, the point (0,50) gives "Down", not "Left". Points
			// beyond an edge count as on it, and Constants.E allows for float error.
			if(System.Math.Abs(pt.Y-boundBox.Bottom)<=Constants.E || pt.Y>=boundBox.Bottom)
			{
				Key="Down";
				return true;
			}
			else if(System.Math.Abs(pt.Y-boundBox.Top)<=Constants.E || pt.Y<=boundBox.Top)
			{
				Key="Top";
				return true;
			}
			else if(System.Math.Abs(pt.X-boundBox.Left)<=Constants.E || pt.X<=boundBox.Left)
			{
				Key="Left";
				return true;
			}
			else if(System.Math.Abs(pt.X-boundBox.Right)<=Constants.E || pt.X>=boundBox.Right)
			{
				Key="Right";
				return true;
			}
			return false;
		}

/// <summary>
/// Selects the keys according with the oriantation and the type of the link 
/// </summary>
		public static bool IsBendedSecondary(bool fixStartpts,Obvebex.MindFusion.Diagramming.Orientation startOrientation, Obvebex.MindFusion.Diagramming.Orientation endOrientation, ILink outL)
		{
			// Fixed endpoints and self links both skip the orientation tables and use the sides
			// that the current endpoints touch.
			if(fixStartpts || outL.Origin==outL.Destination)
				return IsBendedFixedSecondary(outL);

			if(outL.Origin!=outL.Destination)
			{
				// In the Auto/Auto case, the straight pair from TakeStraightKeys is tried first,
				// then four fixed straight pairs in order, then "AllSpaces" on both ends as the
				// widest fallback.
				object keyOrgn,keyDstn;

				//simple inside
				if(startOrientation==Obvebex.MindFusion.Diagramming.Orientation.Auto &&
					endOrientation == Obvebex.MindFusion.Diagramming.Orientation.Auto )
				{

					// Calculate the straight keys between to get the best solution  !!!
					if (TakeStraightKeys (outL.Origin,outL.Destination,out keyOrgn, out keyDstn))
						if (IsBendedSimple(fixStartpts,false,keyOrgn.ToString(),keyDstn.ToString(),outL)) return true;

					// Select Straight Keys because is the best we want !
					if(IsBendedSimple(fixStartpts,false,"Down","Top",outL)) return true;
					if(IsBendedSimple(fixStartpts,false,"Top","Down",outL)) return true;
					if(IsBendedSimple(fixStartpts,false,"Left","Right",outL)) return true;
					if(IsBendedSimple(fixStartpts,false,"Right","Left",outL)) return true;
					if(IsBendedSimple(fixStartpts,false,"AllSpaces","AllSpaces",outL))return true;

				}
				else
				{

					//getting the keys that the line is forced to connect
					object keyOrgnFix = null;
					object keyDstnFix = null;
					// Fixed sides come from the link's current endpoints; each stays null if
					// GetFixedSide finds no edge.
					if(GetFixedSide(outL,true,out keyOrgn))
						keyOrgnFix=(string)keyOrgn;
					if(GetFixedSide(outL,false,out keyDstn))
						keyDstnFix=(string)keyDstn;
				
					// A proposal is the opposite side on the same axis, set only when the fixed
					// side lies on the orientation's axis. Horizontal with fixed "Right" proposes
					// "Left"; Horizontal with fixed "Top" stays "Auto".
					string proposedKeyOrgn= "Auto";
					string proposedKeyDstn= "Auto";
					if (keyOrgnFix!=null)
					{
						if(startOrientation==Obvebex.MindFusion.Diagramming.Orientation.Horizontal)
						{
							if(keyOrgnFix.ToString()=="Right")
								proposedKeyOrgn= "Left";
							else if(keyOrgnFix.ToString()=="Left")
								proposedKeyOrgn="Right";
						}
						else if(startOrientation==Obvebex.MindFusion.Diagramming.Orientation.Vertical)
						{
							if(keyOrgnFix.ToString()=="Down")
								proposedKeyOrgn= "Top";
							else if(keyOrgnFix.ToString()=="Top")
								proposedKeyOrgn="Down";
						}
					}
					if (keyDstnFix!=null)
					{
						if(endOrientation==Obvebex.MindFusion.Diagramming.Orientation.Horizontal)
						{
							if(keyDstnFix.ToString()=="Right")
								proposedKeyDstn= "Left";
							else if(keyDstnFix.ToString()=="Left")
								proposedKeyDstn="Right";
						}
						else if(endOrientation==Obvebex.MindFusion.Diagramming.Orientation.Vertical)
						{
							if(keyDstnFix.ToString()=="Down")
								proposedKeyDstn= "Top";
							else if(keyDstnFix.ToString()=="Top")
								proposedKeyDstn="Down";
						}
					}
					// When both ends have a proposal, four combinations are tried in turn:
					// fixed/fixed, fixed/opposite, opposite/fixed and opposite/opposite. The
					// method then returns without reaching the orientation tables below.
					if(proposedKeyOrgn!="Auto"&&proposedKeyDstn!="Auto")
						// the sides are fixed 
					{
						if(IsBendedSimple(fixStartpts,true,keyOrgnFix.ToString(),keyDstnFix.ToString(),outL))return true;
						if(IsBendedSimple(fixStartpts,true,keyOrgnFix.ToString(),proposedKeyDstn,outL))return true;
						if(IsBendedSimple(fixStartpts,true,proposedKeyOrgn,keyDstnFix.ToString(),outL))return true;
						if(IsBendedSimple(fixStartpts,true,proposedKeyOrgn,proposedKeyDstn,outL))return true;
						return false;
					}

					//the sides are not fixed, the ond side is fixed or both are null type of connection ->Auto

					if(startOrientation==Obvebex.MindFusion.Diagramming.Orientation.Horizontal && endOrientation==Obvebex.MindFusion.Diagramming.Orientation.Horizontal)
						//horizontal horizontal
					{
						// In each table the order is the preference order; the first pair that
						// IsBendedSimple manages to bend wins. intersect is true, so separate
						// regions paired by RectangleElementIntersection are accepted too.
						if(IsBendedSimple(fixStartpts,true,"Right","Left",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Left","Right",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Right","Right",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Left","Left",outL)) return true;
						return false;
					}
					if(startOrientation==Obvebex.MindFusion.Diagramming.Orientation.Horizontal && endOrientation==Obvebex.MindFusion.Diagramming.Orientation.Vertical)
						//horizontal vertical
					{
						if(IsBendedSimple(fixStartpts,true,"Right","Top",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Left","Top",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Right","Down",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Left","Down",outL)) return true;
						return false;
					}
					if(startOrientation==Obvebex.MindFusion.Diagramming.Orientation.Vertical && endOrientation==Obvebex.MindFusion.Diagramming.Orientation.Horizontal)
						//vertical horizontal
					{
						if(IsBendedSimple(fixStartpts,true,"Top","Right",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Top","Left",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Down","Right",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Down","Left",outL)) return true;
						return false;
					}
					if(startOrientation==Obvebex.MindFusion.Diagramming.Orientation.Vertical && endOrientation==Obvebex.MindFusion.Diagramming.Orientation.Vertical)
					{
// VERTICAL VERTICAL
						if(IsBendedSimple(fixStartpts,true,"Top","Down",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Down","Top",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Top","Top",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Down","Down",outL)) return true;
						return false;
					}
				// ONE SIDE OPEN HORIZONTAL AND AUTO
					if(startOrientation==Obvebex.MindFusion.Diagramming.Orientation.Horizontal && endOrientation==Obvebex.MindFusion.Diagramming.Orientation.Auto)
					{
						// A horizontal start with an Auto end lets the destination use any region
						// from its "AllSpaces" list.
						if(IsBendedSimple(fixStartpts,true,"Left","AllSpaces",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Right","AllSpaces",outL)) return true;
						return false;
					}
				// ONE SIDE OPEN VERTICAL AND AUTO
					if(startOrientation==Obvebex.MindFusion.Diagramming.Orientation.Vertical && endOrientation==Obvebex.MindFusion.Diagramming.Orientation.Auto)
					{
						if(IsBendedSimple(fixStartpts,true,"Top","AllSpaces",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"Down","AllSpaces",outL)) return true;
						return false;
					}
					// Mirror of the case above: the origin may use any region, and the destination
					// must use a horizontal side.
					if((startOrientation==Obvebex.MindFusion.Diagramming.Orientation.Auto && endOrientation==Obvebex.MindFusion.Diagramming.Orientation.Horizontal))
					{
						if(IsBendedSimple(fixStartpts,true,"AllSpaces","Left",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"AllSpaces","Right",outL)) return true;
						return false;
					}
				// OTHER SIDE OPEN AUTO AND VERTICAL
					if(startOrientation==Obvebex.MindFusion.Diagramming.Orientation.Auto && endOrientation==Obvebex.MindFusion.Diagramming.Orientation.Vertical)
					{
						if(IsBendedSimple(fixStartpts,true,"AllSpaces","Top",outL)) return true;
						if(IsBendedSimple(fixStartpts,true,"AllSpaces","Down",outL)) return true;
						return false;
					}
				}
			}
			else//link to self 
			{
				if(IsBendedSimple(fixStartpts,false,"Down","Right",outL))return true;
				if(IsBendedSimple(fixStartpts,false,"Top","Right",outL))return true;
				if(IsBendedSimple(fixStartpts,false,"Down","Right",outL))return true;
				if(IsBendedSimple(fixStartpts,false,"Top","Left",outL))return true;
			}
			// Reached when every Auto/Auto candidate failed or no orientation combination matched.
			return false;
		}

/// <summary>
/// Bends the link through the empty spaces of the given sides of its nodes
/// </summary>
		private static bool IsBendedSimple(bool fixStartpts, bool intersect, object KeyOrgn, object KeyDstn, ILink outL)
		{
			INode orgN = outL.Origin;
			INode dstN = outL.Destination;
			ArrayList commonSpaces = new ArrayList();
			RectangleF orgnSpace = RectangleF.Empty;
			RectangleF dstnSpace = RectangleF.Empty;

			// DataOperations.Get looks up the node's list stored under the key; if either list is
			// absent, nothing is bent.
			if(DataOperations.Get(orgN,KeyOrgn,out object orgnObj)&&
				DataOperations.Get(dstN,KeyDstn,out object dstnObj))
			{
				ArrayList emptySpacesOrgn = (ArrayList)orgnObj;
				ArrayList emptySpacesDstn = (ArrayList)dstnObj;

				if(emptySpacesOrgn.Count>0
					&&emptySpacesDstn.Count>0)
				{
					// Regions present in both lists are preferred. After a descending sort by
					// surface, the largest one serves both ends.
					if(ArrayListOperations.Intersection(emptySpacesDstn,emptySpacesOrgn,out commonSpaces))
					{
						commonSpaces.Sort(new MaxBoundsComparer(MaxBoundsComparer.SortOrder.DescendingSurface));
						orgnSpace = (RectangleF)commonSpaces[0];
						dstnSpace = (RectangleF)commonSpaces[0];
						// Rejects a region 2 units or less wide or high, e.g. 100×1.5, as too thin
						// to route through.
						if(InfinitySmallRegion(orgnSpace,2f)||InfinitySmallRegion(dstnSpace,2f))
							return false;
					}
					else if((KeyOrgn.ToString()=="AllSpaces" || KeyDstn.ToString()=="AllSpaces" ||
						outL.Origin==outL.Destination || intersect) &&
						ArrayListOperations.RectangleElementIntersection(emptySpacesOrgn,emptySpacesDstn,out commonSpaces))
					{
						// In this pairing, the first element becomes the origin's region and the
						// second the destination's region.
						orgnSpace = (RectangleF)commonSpaces[0];
						dstnSpace = (RectangleF)commonSpaces[1];
					}
				}

				// Stays empty when neither selection step produced regions, so the link is left
				// unchanged.
				if(commonSpaces.Count>0)
				{
					// Each key is replaced by what TakeCurrentKeySpaces returns for the chosen
					// region; a null from either call aborts before the link is touched.
					KeyOrgn = BendOperations.TakeCurrentKeySpaces(outL.Origin,orgnSpace,KeyOrgn);
					KeyDstn = BendOperations.TakeCurrentKeySpaces(outL.Destination,dstnSpace,KeyDstn);
					if(KeyDstn==null||KeyOrgn==null)
						return false;

					// BendSimple takes the destination key before the origin key; the arguments
					// match that order.
					BendSimple(fixStartpts,outL,KeyDstn,KeyOrgn,orgnSpace,dstnSpace);
					// With free endpoints the chosen regions are consumed. They leave the side
					// lists and the "AllSpaces" lists so later links do not reuse them, and
					// IsBended's retry restores them from the "Initial" copies. ArrayList.Remove
					// matches RectangleF by value.
					if(!fixStartpts)
					{
						emptySpacesDstn.Remove(dstnSpace);
						emptySpacesOrgn.Remove(orgnSpace);
						if(DataOperations.Get(outL.Origin,"AllSpaces",out object allOrgn))
						{
							ArrayList allSpacesOrgn = (ArrayList)allOrgn;
							allSpacesOrgn.Remove(orgnSpace);
						}
						if(DataOperations.Get(outL.Destination,"AllSpaces",out object allDstn))
						{
							ArrayList allSpacesDstn = (ArrayList)allDstn;
							allSpacesDstn.Remove(dstnSpace);
						}
					}
					return true;
				}
				return false;
			}
			return false;
		}

/// <summary>
/// Bends the link with five points between the given empty spaces
/// </summary>
		private static bool BendSimple(bool fixStartpts, ILink link, object KeyDstn, object KeyOrgn, RectangleF emptySpaceOrgn, RectangleF emptySpaceDstn)
		{
			// The keys are not INodes, so BuildKey returns Pair(KeyOrgn, KeyDstn), and the cast to
			// Pair holds. The result is always true.
			LayoutRules rules = new LayoutRules();
			object key = rules.BuildKey(KeyOrgn,KeyDstn);
			BendOperations.FivePointsBend(fixStartpts,(Pair)key,link,emptySpaceOrgn,emptySpaceDstn);
			return true;
		}

		/// <summary>
		/// Looks for a facing pair of sides when the nodes overlap on the other axis. Y grows
		/// downward, so "origin below" means orgnRect.Y &gt; dstnRect.Bottom.
		/// </summary>
		public static bool TakeStraightKeys  (INode o, INode d, out object KeyOrgn, out object KeyDstn)
		{
			RectangleF orgnRect = o.Bounds;
			RectangleF dstnRect = d.Bounds;

			// Callers use the keys only on true. On false they may still hold the last pair
			// tested.
			KeyDstn = null;
			KeyOrgn = null;
			// be carefull with Y checking
			

			// if have a valid connection UP DOWN
			if (orgnRect.Y>dstnRect.Bottom
				&&((orgnRect.Right<dstnRect.Right && //O--|+---D+--|
				orgnRect.Right>dstnRect.Left )
				|| (orgnRect.Left>dstnRect.Left && 
				orgnRect.Left<dstnRect.Right)) // | O--|+-DDDD+--|
				)
			{
				// Applies when the origin lies below and one of its vertical edges falls strictly
				// inside the destination's X span. Origin X 10..40 under destination X 20..60
				// qualifies because 40 lies in (20,60). An origin spanning 0..100 over that
				// destination does not qualify, since neither edge is inside.
				KeyDstn="Down"; KeyOrgn="Top";
				if(DataOperations.Get(o,KeyOrgn,out object orgnSpaces)&&
					DataOperations.Get(d,KeyDstn,out object dstnSpaces))
				{
					ArrayList emptySpacesOrgn = (ArrayList)orgnSpaces;
					ArrayList emptySpacesDstn = (ArrayList)dstnSpaces;

					if(emptySpacesOrgn.Count>0
						&&emptySpacesDstn.Count>0)
						return true;
				}
			}

			// Vice Versa
			if (dstnRect.Y>orgnRect.Bottom
				&&((dstnRect.Right<orgnRect.Right && //O--|+---D+--|
				dstnRect.Right>orgnRect.Left )
				|| (dstnRect.Left>orgnRect.Left && 
				dstnRect.Left<orgnRect.Right)) // | O--|+-DDDD+--|
				)
			{
				// Mirror case: the destination lies below the origin, so the link leaves through
				// the origin's bottom.
				KeyDstn="Top"; KeyOrgn="Down";
				if(DataOperations.Get(o,KeyOrgn,out object orgnSpaces)&&
					DataOperations.Get(d,KeyDstn,out object dstnSpaces))
				{
					ArrayList emptySpacesOrgn = (ArrayList)orgnSpaces;
					ArrayList emptySpacesDstn = (ArrayList)dstnSpaces;

					if(emptySpacesOrgn.Count>0
						&&emptySpacesDstn.Count>0)
						return true;
				}
			}

			// if have a valid connection LEFT RIGHT
			if (dstnRect.X>orgnRect.Right
				&&((dstnRect.Y<orgnRect.Bottom && //O--|+---D+--|
				dstnRect.Y>orgnRect.Top )
				|| (dstnRect.Bottom>orgnRect.Top && 
				dstnRect.Bottom<orgnRect.Bottom)) // | O--|+-DDDD+--|
				)
			{
				// Side-by-side case: the destination lies to the right, and its top or bottom edge
				// falls strictly inside the origin's Y span.
				KeyDstn="Left"; KeyOrgn="Right";
				if(DataOperations.Get(o,KeyOrgn,out object orgnSpaces)&&
					DataOperations.Get(d,KeyDstn,out object dstnSpaces))
				{
					ArrayList emptySpacesOrgn = (ArrayList)orgnSpaces;
					ArrayList emptySpacesDstn = (ArrayList)dstnSpaces;

					if(emptySpacesOrgn.Count>0
						&&emptySpacesDstn.Count>0)
						return true;
				}
			}

			// Vice Versa
			if (orgnRect.X>dstnRect.Right
				&&((orgnRect.Y<dstnRect.Bottom && //O--|+---D+--|
				orgnRect.Y>dstnRect.Top )
				|| (orgnRect.Bottom>dstnRect.Top && 
				orgnRect.Bottom<dstnRect.Bottom)) // | O--|+-DDDD+--|
				)
			{
				// Mirror case: the origin lies to the right of the destination.
				KeyDstn="Right"; KeyOrgn="Left";
				if(DataOperations.Get(o,KeyOrgn,out object orgnSpaces)&&
					DataOperations.Get(d,KeyDstn,out object dstnSpaces))
				{
					ArrayList emptySpacesOrgn = (ArrayList)orgnSpaces;
					ArrayList emptySpacesDstn = (ArrayList)dstnSpaces;

					if(emptySpacesOrgn.Count>0
						&&emptySpacesDstn.Count>0)
						return true;
				}
			}
			return false;
		}

/// <summary>
/// Path Find on the Graph
/// </summary>
		public static bool PathFind(bool fixEndPts, ILink link, ArrayList allEmptySpaces, out ArrayList path)
		{
			// path is a new list on every call, so on failure callers get it empty.
			path=new ArrayList();
			if(DataOperations.Get(link.Origin,"AllSpaces",out object orgnE)&&
				DataOperations.Get(link.Destination,"AllSpaces",out object dstnE))
			{
				ArrayList emptyOrgn = (ArrayList)orgnE;
				ArrayList emptyDstn = (ArrayList)dstnE;

				ArrayList orgnIntersectArray,dstnIntersectArray;

				// taking the emptySpaces intersected with the allEmptyShapes
				ArrayListOperations.RectangleElementIntersectionAll(emptyOrgn,allEmptySpaces,out orgnIntersectArray);
				ArrayListOperations.RectangleElementIntersectionAll(emptyDstn,allEmptySpaces,out dstnIntersectArray);

				ArrayList allIntersectArray;

				//now take the intersection of the two previous ones 
				if(ArrayListOperations.RectangleElementIntersectionAll(orgnIntersectArray,dstnIntersectArray,out allIntersectArray))
				{
					// Elements 0 and 1 of the combined result become the middle regions. Each is
					// matched against its node's own list to get the end region, giving path =
					// origin region, middle, middle, destination region.
					ArrayList allIntersectTemp = new ArrayList();
					allIntersectTemp.Add(allIntersectArray[0]);
					ArrayListOperations.RectangleElementIntersection(emptyOrgn,allIntersectTemp,out ArrayList topOfLine);
					
					ArrayList dstnIntersectTemp = new ArrayList();
					dstnIntersectTemp.Add(allIntersectArray[1]);
					ArrayListOperations.RectangleElementIntersection(emptyDstn,dstnIntersectTemp,out ArrayList botOfLine);

					path.Add(topOfLine[0]);
					path.Add(allIntersectTemp[0]);
					path.Add(dstnIntersectTemp[0]);
					path.Add(botOfLine[0]);
					BendLinkPath(fixEndPts,link,path);
					return true;
				}
				return false;
			}
			return false;
		}

/// <summary>
/// connect the link with six points based on the found path
/// </summary>
		public static void BendLinkPath(bool fixEndPts, ILink link, ArrayList path)
		{
			// Duplicate regions are dropped first; if two or fewer remain, SixPointBendLinkPath
			// falls back to BendSimple.
			ArrayList pathUnique = ArrayListOperations.Unique(path);
			SixPointBendLinkPath(fixEndPts,link,pathUnique);
		}

		public static void FivePointBendLinkPath(bool fixEndPts, ILink link, ArrayList path)
		{
			// An empty path leaves the link unchanged.
			if(path.Count==0)
				return;
			// With one region it serves both ends. Keys are derived from the regions, and a null
			// key aborts without bending.
			if(path.Count<=2)
			{
				object keyOrgn = null;
				keyOrgn = BendOperations.TakeCurrentKeySpaces(link.Origin,(RectangleF)path[0],keyOrgn);
				object keyDstn = null;
				keyDstn = BendOperations.TakeCurrentKeySpaces(link.Destination,(RectangleF)path[path.Count-1],keyDstn);
				if(keyDstn==null || keyOrgn==null)
					return;
				BendSimple(fixEndPts,link,keyDstn,keyOrgn,((RectangleF)path[0]),((RectangleF)path[path.Count-1]));
			}
			else
			{
				// Each point is the center of an overlap. Origin (0,0,100,50) touching path[0]
				// (0,50,100,30) gives the zero-height overlap (0,50,100,0) and p1 = (50,50) on the
				// bottom edge. Only indices 0, 1, 2 and the last are read.
				RectangleF rect = link.Origin.Bounds;
				rect.Intersect((RectangleF)path[0]);
				PointF p1 = new PointF(rect.X+rect.Width/2f,rect.Y+rect.Height/2f);
				rect = ((RectangleF)path[0]);
				rect.Intersect((RectangleF)path[1]);
				PointF p2= new PointF(rect.X+rect.Width/2f,rect.Y+rect.Height/2f);
				rect = ((RectangleF)path[1]);
				rect.Intersect((RectangleF)path[2]);
				PointF p3= new PointF(rect.X+rect.Width/2f,rect.Y+rect.Height/2f);
				rect = ((RectangleF)path[2]);
				rect.Intersect((RectangleF)path[path.Count-1]);
				PointF p4= new PointF(rect.X+rect.Width/2f,rect.Y+rect.Height/2f);
				rect = link.Destination.Bounds;
				rect.Intersect((RectangleF)path[path.Count-1]);
				PointF p5= new PointF(rect.X+rect.Width/2f,rect.Y+rect.Height/2f);
				ArrayList al = new ArrayList();
				al.Add(p1);
				al.Add(p2);
				al.Add(p3);
				al.Add(p4);
				al.Add(p5);
				link.SetPoints(al);
			}

		}

		/// <summary>
		/// Builds six points so the segments next to the nodes are axis-aligned corners.
		/// </summary>
		public static void SixPointBendLinkPath(bool fixEndPts, ILink link, ArrayList path)
		{
			
			if(path.Count==0)
				return;
			// Same fallback as the five-point variant for one or two regions.
			if(path.Count<=2)
			{
				object keyOrgn = null;
				keyOrgn = BendOperations.TakeCurrentKeySpaces(link.Origin,(RectangleF)path[0],keyOrgn);
				object keyDstn = null;
				keyDstn = BendOperations.TakeCurrentKeySpaces(link.Destination,(RectangleF)path[path.Count-1],keyDstn);
				if(keyDstn==null || keyOrgn==null)
					return;
				BendSimple(fixEndPts,link,keyDstn,keyOrgn,((RectangleF)path[0]),((RectangleF)path[path.Count-1]));
			}
			else
			{
				System.Drawing.RectangleF rect = System.Drawing.RectangleF.Empty;

				rect = ((RectangleF)path[0]);
				rect.Intersect((RectangleF)path[1]);
				PointF p2= new PointF(rect.X+rect.Width/2f,rect.Y+rect.Height/2f);

				// rect now holds the origin's edge overlap. Zero height means a top or bottom
				// edge, so p3 = (p1.X, p2.Y) leaves vertically. For example, p1 (50,50) and p2
				// (120,80) give p3 (50,80). Otherwise p3 = (p2.X, p1.Y) leaves horizontally.
				rect = link.Origin.Bounds;
				rect.Intersect((RectangleF)path[0]);
				PointF p1 = new PointF(rect.X+rect.Width/2f,rect.Y+rect.Height/2f);
				PointF p3 = PointF.Empty;
				if(rect.Height<=Constants.E)
					p3 = new PointF(p1.X,p2.Y);
				else
					p3 = new PointF(p2.X,p1.Y);


				rect = ((RectangleF)path[1]);
				rect.Intersect((RectangleF)path[2]);
				PointF p4= new PointF(rect.X+rect.Width/2f,rect.Y+rect.Height/2f);
				
				// The destination corner p5 is chosen by the same test, using the destination's
				// edge overlap and p4.
				rect = link.Destination.Bounds;
				rect.Intersect((RectangleF)path[path.Count-1]);
				PointF p6= new PointF(rect.X+rect.Width/2f,rect.Y+rect.Height/2f);
				PointF p5= PointF.Empty;
				if(rect.Height<=Constants.E)
					p5 = new PointF(p6.X,p4.Y);
				else
					p5 = new PointF(p4.X,p6.Y);
				
				// The order p1, p3, p2, p4, p5, p6 puts each corner point between the two points
				// it links.
				ArrayList al = new ArrayList();
				al.Add(p1);
				al.Add(p3);
				al.Add(p2);
				al.Add(p4);
				al.Add(p5);
				al.Add(p6);
				link.SetPoints(al);
			}

		}

		/// <summary>
		/// Thin if either side is at most compareTo; with 2f, 100×2 counts and 3×3 does not.
		/// </summary>
		public static bool InfinitySmallRegion (RectangleF  rect,float compareTo)
		{
			if (rect.Width  <= compareTo ||  rect.Height <= compareTo)
			{
				return true;
			}
			return false;

		}

	}

	/// <summary>
	/// A table of layout rules keyed by arbitrary objects, including Pair keys built by BuildKey.
	/// </summary>
	public class LayoutRules
	{
		internal Hashtable _layoutRules;

		/// <summary>
		/// Constructor of the layout rules
		/// </summary>
		public LayoutRules()
		{
			// A base constructor runs before any derived constructor body. SimpleRules therefore
			// finds this table ready when its setters and DefaultLayoutRules write to it.
			if(_layoutRules == null)
				_layoutRules = new Hashtable();
		}

		/// <summary>
		/// Gets the properties of a layout Rule given a key. 
		/// The key is object because can take any form the user want
		/// </summary>
		public virtual bool GetLayoutRule(object Key, out object Value)
		{
			// Virtual, so an override also changes ValidateRules and DefaultLayoutRules, which
			// both read through it. A stored null value still counts as found.
			if (!_layoutRules.ContainsKey(Key))
			{
				Value = null;
				return false;
			}
			else
			{
				Value = _layoutRules[Key];
				return true;
			}
		}

		/// <summary>
		/// Adds a new rule or replaces the value of an existing one
		/// </summary>
		public bool AddLayoutRule(object Key, object Value)
		{
			// Works as an upsert: the SetLayoutRule branch cannot fail because the key was just
			// found, so this always returns true.
			if(_layoutRules.ContainsKey(Key))
				return SetLayoutRule(Key,Value);
			else
			{
				_layoutRules.Add(Key,Value);
				return true;
			}
		}

		public bool AddLayoutRule (object Object1, object Object2, object Value)
		{
			// Convenience overload that stores the rule under the key BuildKey makes from the two
			// objects.
			object key = BuildKey (Object1,Object2);
			return AddLayoutRule(key,Value);
		}


		/// <summary>
		///  Builds a pair key from the two given objects
		/// </summary>
		public object BuildKey (object obj1, object obj2)
		{
			// Two INodes that both carry the LogicID trait are keyed by their trait strings, so
			// nodes with the same logic IDs share a rule. Anything else is keyed by the objects
			// themselves. For example, DefaultLayoutRules nests Pair("Start","Action") inside a
			// Pair with "Possible_Connection".
			if (obj1 is INode && obj2 is INode)
				if ((obj1 as INode).Traits.Contains(FlowLayoutTraits.LogicID) && (obj2 as INode).Traits.Contains(FlowLayoutTraits.LogicID)) 
					{
						Pair p;
						p = new Pair ((obj1 as INode).Traits[FlowLayoutTraits.LogicID].ToString(),(obj2 as INode).Traits[FlowLayoutTraits.LogicID].ToString());
						return p;
					}
				else
					return new Pair (obj1,obj2);
			else 
				return new Pair (obj1,obj2);
		}

		/// <summary>
		/// Sets the value of an existing rule, otherwise returns false
		/// </summary>
		private bool SetLayoutRule(object Key, object Value)
		{
			if(!_layoutRules.ContainsKey(Key))
				return false;
			else
			{
				_layoutRules[Key]=Value;
				return true;
			}
		}

		/// <summary>
		/// Checks if the list of keys provided are ok for this kind of rules 
		/// </summary>
		public bool ValidateRules(ArrayList KeyList)
		{
			// Returns true for an empty list and stops at the first entry that fails.
			bool rtrn=true;
			object value;
			Hashtable tempHash = (Hashtable)_layoutRules.Clone();
			foreach(object o in KeyList)
			{
				// Exact hits are found in the live table and removed from the copy. A missing
				// string is accepted if some remaining string rule key contains it, e.g. "Group"
				// inside "StartGroupNode". That rule key is then removed from the copy so it
				// cannot satisfy a second entry. A missing non-string key fails at once.
				if(!rtrn)
					break;
				if(!GetLayoutRule(o,out value))
				{
					rtrn=false;
					if(o is string)
					{
						foreach(object Key in tempHash.Keys)
						{
							if(Key is string)
							{
								String nKey = (string)Key;
								int indx;
								if(Contain(nKey,(string)o,out indx))
								{
									rtrn = true;
									tempHash.Remove(Key);
									break;
								}
							}
						}
						
					}
					else //if not contains the key its invalid
					{
						break;
					}
				}
				else
				{
					tempHash.Remove(o);
				}
			}
			return rtrn;
		}

		internal bool Contain(string strCntn, string str, out int indx)
		{
			// Naive substring search that returns the first match index, e.g. "Group" in
			// "StartGroupNode" gives 5. indx stays 0 on a miss, an empty str matches at 0, and a
			// str longer than strCntn skips the loop and returns false.
			indx = 0;
			bool result = false;
			char [] strArray = strCntn.ToCharArray();
			for(int i=0;i<=(strArray.Length-str.Length);i++)
			{
				if(Compare(strArray,str,i))
				{
					result=true;
					indx = i;
					break;
				}
			}
			return result;
		}

		internal bool Compare(char[] strCntnArry, string str, int indxStrt)
		{
			// The length check keeps the loop within the array; the char comparison is ordinal and
			// case-sensitive.
			int dstnLngth = indxStrt+str.Length;
			bool rtrn = true;
			if(strCntnArry.Length<dstnLngth)
				rtrn=false;
			else
			{
			    for (int i=indxStrt; i<dstnLngth; i++)
			    {
				    if (strCntnArry[i]!=str[i-indxStrt])
				    {
					    rtrn = false;
					    break;
				    }
			    }
			}
			return rtrn;
		}

	}

	/// <summary>
	/// Rule set with defaults for start and end node types, a main connector type and its
	/// orientation.
	/// </summary>
	public class SimpleRules : LayoutRules
	{
		// locally sets the variables
		private ArrayList _strtSubGroupNodeType_ls;
		private ArrayList _endSubGroupNodeType_ls;
		private string _mainConnector;
		private SimpleOrientation _mainCnnctrOrntn;
		/// <summary>
		/// Both level lists are rebuilt by each DefaultLayoutRules call before they may be stored
		/// as rules.
		/// </summary>
		private ArrayList _firstLevelMinus;
		private ArrayList _firstLevelPlus;

		public SimpleRules(ArrayList strtSubGroupNodeType_ls, ArrayList endSubGroupNodeType_ls, string mainConnector, SimpleOrientation mainConnectorOrdrDrctn)
		{
			_strtSubGroupNodeType_ls = strtSubGroupNodeType_ls;
			_endSubGroupNodeType_ls = endSubGroupNodeType_ls;
			_mainConnector = mainConnector;
			MainConnectorOrientation = mainConnectorOrdrDrctn;
			// The start, end and connector values are set on the fields, bypassing their property
			// setters, so they are not entered as rules. Only the orientation and the defaults are
			// added.
			DefaultLayoutRules(); //add the rest
		}
		/// <summary>
		/// No orientation is set here, so DefaultLayoutRules stores LeftToRight.
		/// </summary>
		public SimpleRules(ArrayList strtSubGroupNodeType_ls, ArrayList endSubGroupNodeType_ls, string mainConnector)
		{
			_strtSubGroupNodeType_ls = strtSubGroupNodeType_ls;
			_endSubGroupNodeType_ls = endSubGroupNodeType_ls;
			_mainConnector = mainConnector;
			DefaultLayoutRules(); //add the rest
		}
		/// <summary>
		/// Goes through the property setters, so "Start", "End" and "Master" are also stored as
		/// rules under the SimpleKeys names.
		/// </summary>
		public SimpleRules ()
		{
			ArrayList templist = new ArrayList();
			templist.Add ("Start");
			StartSubgproupNode = templist;
			templist = new ArrayList();
			templist.Add ("End");
			EndSubgproupNode = templist;
			MainSubgproupConnector = "Master";
			DefaultLayoutRules();
		}

		/// <summary>
		/// Updates the layout rules when set
		/// </summary>
		public ArrayList StartSubgproupNode
		{
			get {return _strtSubGroupNodeType_ls;}
			set 
			{
				// The list is stored by reference, so later edits to it appear in the stored rule
				// too.
				_strtSubGroupNodeType_ls=value;
				AddLayoutRule("StartGroupNode", _strtSubGroupNodeType_ls);
			}
		}
		public ArrayList EndSubgproupNode
		{
			get {return _endSubGroupNodeType_ls;}
			set
			{
				_endSubGroupNodeType_ls=value;
				AddLayoutRule("EndGroupNode",_endSubGroupNodeType_ls);
			}
		}
		public string MainSubgproupConnector
		{
			get {return _mainConnector;}
			set
			{
				_mainConnector=value;
				AddLayoutRule("MainGroupConnector",_mainConnector);
			}
		}

		public SimpleOrientation MainConnectorOrientation
		{
			get {return _mainCnnctrOrntn;}
			set
			{
				_mainCnnctrOrntn=value;
				AddLayoutRule("MainConnectorOrientation",_mainCnnctrOrntn);
			}
		}

		/// <summary>
		/// Keeps an existing orientation rule only if it holds a SimpleOrientation, otherwise
		/// writes LeftToRight. The level rules are added only when absent, while the connection and
		/// connector rules are rewritten on every call.
		/// </summary>
		internal void DefaultLayoutRules()
		{
			_firstLevelMinus=new ArrayList();
			_firstLevelMinus.Add("NotSpecified");
			_firstLevelPlus=new ArrayList();
			_firstLevelPlus.Add("Start");
			_firstLevelPlus.Add("Action");
			_firstLevelPlus.Add("End");
			object temp;
			if (!GetLayoutRule("MainConnectorOrientation",out temp)||!(temp is SimpleOrientation))
			{
				_mainCnnctrOrntn = SimpleOrientation.LeftToRight;
				AddLayoutRule("MainConnectorOrientation", _mainCnnctrOrntn);
			}
			else
				_mainCnnctrOrntn = (SimpleOrientation)temp;
			if(!GetLayoutRule("FirstGroupLevelNgtv",out temp))
				AddLayoutRule("FirstGroupLevelNgtv",_firstLevelMinus);
			if(!GetLayoutRule("FirstGroupLevelPstv",out temp))
				AddLayoutRule("FirstGroupLevelPstv",_firstLevelPlus);
			// The connection keys are nested Pairs: Pair(Pair("Start","Action"),
			// "Possible_Connection") and Pair(Pair("Action", ["Start","End"]),
			// "Possible_Connection").
			Pair key = new Pair ("Start","Action");
			object key1 = BuildKey(key,"Possible_Connection");
			AddLayoutRule (key1,true);
			ArrayList arrl = new ArrayList();
			arrl.Add("Start");
			arrl.Add("End");
			Pair key2 = new Pair("Action",arrl);
			object key3 = BuildKey (key2,"Possible_Connection");
			AddLayoutRule (key3,true);
			// The getter is read once on a fresh instance, so the stored list holds Master, Slave
			// and NotSpecified.
			SimpleLinkLogic a = new SimpleLinkLogic();
			AddLayoutRule("Possible_ConnectorRules",a.PossibleConnectors);
		}
	}

	/// <summary>
	/// Names the string rule keys; _allKeys lists seven of the eight constants and leaves out
	/// PossibleConnection, whose rules are stored under Pair keys.
	/// </summary>
	public class SimpleKeys
	{
		public const string GroupStartNodes = "StartGroupNode";
		public const string GroupEndNodes = "EndGroupNode";
		public const string MainSubgroupConnector = "MainGroupConnector";
		public const string MainConnectorOrientation = "MainConnectorOrientation";
		public const string FirstGroupLevelPositive = "FirstGroupLevelPstv";
		public const string FirstGroupLevelNegative = "FirstGroupLevelNgtv";
		public const string PossibleConnection = "Possible_Connection";
		public const string ConnectorTypes = "Possible_ConnectorRules";

		private ArrayList _allKeys = new ArrayList();

		public SimpleKeys ()
		{
			_allKeys.Add(GroupStartNodes);
			_allKeys.Add(GroupEndNodes);
			_allKeys.Add(MainSubgroupConnector);
			_allKeys.Add(MainConnectorOrientation);
			_allKeys.Add(FirstGroupLevelPositive);
			_allKeys.Add(FirstGroupLevelNegative);
			_allKeys.Add(ConnectorTypes);
		}

		/// <summary>
		/// True only if every listed key has a rule. A SimpleRules from the parameterless
		/// constructor passes. The other constructors set the start, end and connector fields
		/// directly, so those three keys are missing and the check fails.
		/// </summary>
		public bool ValidateRules (LayoutRules lr)
		{
			bool rtrn = true;
			object value;
			foreach (string s in this.AllKeys)
			{
				if(!lr.GetLayoutRule(s,out value))
				{
					rtrn = false;
					break;
				}
			}
			return rtrn;
		}

		public ArrayList AllKeys
		{
			get {return _allKeys;}
		}
	}
	public class SimpleLinkLogic
	{
		public const string Master = "Master";
		public const string Slave = "Slave";
		public const string NotSpecified = "NotSpecified";
		private ArrayList _allLinkLogic = new ArrayList();

		public SimpleLinkLogic()
		{
		}

		/// <summary>
		/// Each read appends the three names again to the same list, so a second read returns six
		/// entries.
		/// </summary>
		internal ArrayList PossibleConnectors
		{
			get
			{
				_allLinkLogic.Add(Master);
				_allLinkLogic.Add(Slave);
				_allLinkLogic.Add(NotSpecified);
				return _allLinkLogic;
			}
		}
	}

	public class SimpleNodeLogic
	{
		public const string Start = "Start";
		public const string End = "End";
		public const string Action = "Action";
		public const string NotSpecified = "NotSpecified";
		/// <summary>
		/// Like PossibleConnectors, each read appends four more names to the shared list.
		/// </summary>
		internal ArrayList PossibleNodeLogic
		{
			get
			{
				_allNodeLogic.Add(Start);
				_allNodeLogic.Add(End);
				_allNodeLogic.Add(Action);
				_allNodeLogic.Add(NotSpecified);
				return _allNodeLogic;
			}
		}
		/// <summary>
		/// Field initializers run before the constructor whatever their position in the class, so
		/// the list exists before any getter call.
		/// </summary>
		private ArrayList _allNodeLogic = new ArrayList();

		public SimpleNodeLogic()
		{
		}
	}
}
