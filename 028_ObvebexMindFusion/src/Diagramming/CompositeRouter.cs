using System;
using System.Collections.Generic;
using System.Text;

namespace Obvebex.MindFusion.Diagramming
{
	/// <summary>
	/// Lets you combine multiple link routers.
	/// </summary>
	/// <remarks>
	/// <para>Use CompositeRouter when you need to apply several different routing 
	/// techniques on your links. During the routing tries the router to apply the first
	/// router in the Routers property of the CompositeRouter. If the router could not handle
	/// the link, CompositeRouter uses the second router and so on until some router can handle
	/// it or the list with routers is over.</para>
	/// </remarks>
	public class CompositeRouter : ILinkRouter
	{
		/// <summary>
		/// Initializes a new instance of the CompositeRoute class.
		/// </summary>
		/// <remarks>
		/// The default constructor creates CompositeRouter with a PatternRouter and a GridRouter inside.
		/// </remarks>
		public CompositeRouter()
		{
			// By default PatternRouter is tried first and GridRouter second.
			Routers = new System.Collections.Generic.List<ILinkRouter>() { new PatternRouter(), new GridRouter() };
		}

		/// <summary>
		/// Initializes a new instance of the CompositeRouter class.
		/// </summary>
		/// <param name="diagram">The owner of the router.</param>
		public CompositeRouter(Diagram diagram) : this()
		{
			this.Diagram = diagram;
		}

		/// <summary>
		/// A list with the routers in the CompositeRouter.
		/// </summary>
		public List<ILinkRouter> Routers { get; set; }

		/// <summary>
		/// Determines if the router should be used for the specified link. 
		/// </summary>
		/// <param name="link">The link that has to be routed. If nowCreating is true, link is null.</param>
		/// <param name="originConnection">Origin point. </param>
		/// <param name="destinationConnection">Destination point. </param>
		/// <param name="nowCreating">True if the link is not finnished and the end point still follows the mouse cursor.</param>
		/// <returns>True if the routing is successfull.</returns>
		public bool RouteLink(DiagramLink link, ConnectionPoint originConnection, ConnectionPoint destinationConnection, bool nowCreating)
		{
			// Routers are tried in list order, and the first that succeeds wins. Overlap removal
			// runs only after a success.
			foreach(var router in Routers)
			{
				bool haveRouted = router.RouteLink(link, originConnection, destinationConnection, nowCreating);
				if (haveRouted)
				{
					RemoveOverlaps(link);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Routes multiple links.
		/// </summary>
		/// <param name="links">The collection with links to route.</param>
		/// <returns>All links which can not be routed.</returns>
		public DiagramLinkCollection RouteLinks(DiagramLinkCollection links)
		{
			DiagramLinkCollection unroutedLinks = links;
		  foreach(var router in Routers)
			{
				// Each router receives only the links the previous router left unrouted. A null or
				// empty result ends the loop.
				unroutedLinks = router.RouteLinks(unroutedLinks);
				if (unroutedLinks == null || unroutedLinks.Count == 0)
				{
					//a router was applied successful to all links
					break;
				}
			}

			// Spreading runs over all the input links, including those no router could handle.
			DistributeLinks(links);

			return unroutedLinks;
		}

		private void RemoveOverlaps(DiagramLink link)
		{
			if (this.diagram == null)
				return;

			if (!this.diagram.RoutingOptions.AvoidOverlaps)
				return;

			MeasureUnit pixels = this.diagram.MeasureUnit;
			// The step is 10 millimeters in the diagram's unit. For example, it is 10 when the
			// diagram measures in millimeters.
			float step = (float)MeasureUnit.Millimeter.Convert(10, pixels, null);
			LinkDistributor distributor = new LinkDistributor(this.diagram, step);
			distributor.RemoveOverlaps(link);
		}

		private void DistributeLinks(DiagramLinkCollection links)
		{
			if (this.diagram == null)
				return;

			if (!this.diagram.RoutingOptions.AvoidOverlaps)
				return;

			MeasureUnit pixels = this.diagram.MeasureUnit;
			float step = (float)MeasureUnit.Millimeter.Convert(10, pixels, null);
			LinkDistributor distributor = new LinkDistributor(this.diagram, step);
			distributor.MoveLinksApart(links);
		}

		Diagram diagram;
		/// <summary>
		/// The diagram where is CompositeRouter.
		/// </summary>
		/// <remarks>
		/// You have to set the Diagram property only if you build
		/// the object in code. If the object is created with the
		/// Forms designer, Diagram property is set automatically.
		/// </remarks>
		public Diagram Diagram 
		{
			get 
			{ 
				return this.diagram; 
			} 
			set 
			{ 
				this.diagram = value;
				// Only the routers in the list at this moment get the diagram; routers added later
				// must be given it separately.
				foreach (var router in Routers)
					router.Diagram = this.diagram;
			}
		}

	}
}
