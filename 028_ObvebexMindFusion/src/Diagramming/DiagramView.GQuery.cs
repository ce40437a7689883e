using System;
using System.Collections.Generic;
using Obvebex.MindFusion.Scripting;

namespace Obvebex.MindFusion.Diagramming;

/// <summary>
/// Words and symbols of the path query language, for example "links[text==a]/nodes" or
/// "current/children".
/// </summary>
internal  class GQueryKeys
{
    // keywords for reference to item(s)
    public const string current = "current";
    public const string @foreach = "foreach";
    public const string parent = "parent";

    // keywords for collection of item(s)
    public const string inlinks = "inlinks";
    public const string outlinks = "outlinks";
    public const string links = "links";
    public const string predicatOut = "out";
    public const string predicatIn = "in";
    public const string children = "children";

    // keywords for only DiagramLink
    public const string origin = "origin";
    public const string destination = "destination";

    // query group
    public const string nodes = "nodes";

    // predicates
    public const string predicatText = "text";
    public const string predicatTag = "tag";
    public const string predicatWeight = "weight";

    // query separators
    // links[<statement>]/node/children[<statement>]/node
    public const string predicatStart = "[";
    public const string predicatEnd = "]";
    public const string querySeparator = "/";

    // statement operators

    // boolean (AND) operator
    public const string logicalAND = "&&";
    // boolean (OR) operator
    public const string logicalOR = "||";

    // equal operator
    public const string operatorEqual = "==";
    // less or equal operator - not strictly less
    public const string operatorLessOREqual = "<=";
    // greater or equal operator - not strictly greater
    public const string operatorGreatOREqual = "=>";
    // strictly less operator
    public const string operatorLess = "<";
    // strictly greater operator
    public const string operatorGreat = ">";

    // different operator
    public const string operatorDifferent = "!=";
    public const string parenthesisOpen = "(";
    public const string parenthesisClose = ")";
}

/// <summary>
/// Runs path queries: each part separated by "/" maps one set of items to the union of the sets
/// produced from each of them.
/// </summary>
internal static class GQuery
{
    private delegate DiagramItemCollection QueryMethod(DiagramItem dItem, string predicates, out string mssgbox);

    // GQueriesHash - hashtable with direct relationship between query VS dItem method
    private static Dictionary<string, QueryMethod> GQueriesHash;

    private static string WholeQuery;

    /// <summary>
    /// The table is rebuilt on every Query and CompileQuery call. "current" maps to null because
    /// CollectResult handles it without calling a method.
    /// </summary>
    private static void InitializeQueryKeys()
    {
        // fill in the hashtable
        GQueriesHash = new Dictionary<string, QueryMethod>();
        GQueriesHash.Add(GQueryKeys.inlinks, IncomingLinks);
        GQueriesHash.Add(GQueryKeys.outlinks, OutgoingLinks);
        GQueriesHash.Add(GQueryKeys.links, Links);
        GQueriesHash.Add(GQueryKeys.parent, Parent);
        GQueriesHash.Add(GQueryKeys.children, Children);
        GQueriesHash.Add(GQueryKeys.origin, Origin);
        GQueriesHash.Add(GQueryKeys.destination, Destination);
        GQueriesHash.Add(GQueryKeys.nodes, Nodes);
        GQueriesHash.Add(GQueryKeys.current, null); // no inner method
        GQueriesHash.Add(GQueryKeys.@foreach, ForEach);
    }

    /// <summary>
    /// When select is true, every item in the result is marked as selected as a side effect.
    /// </summary>
    public static DiagramItemCollection Query(DiagramItem dItem, string queryText, bool select)
    {
        InitializeQueryKeys();

        // The full text is kept so that error messages can report a position within it.
        WholeQuery = queryText;
        DiagramItemCollection rescollect = ExequteQuery(dItem, queryText);

        if (select)
        {
            if (rescollect != null)
                foreach (DiagramItem di in rescollect)
                    di.Selected = true;
        }

        return rescollect;
    }


    /// <summary>
    /// The ExequteQuery method should be calld only when the syntax is already checked and there are no prblems
    /// </summary>
    /// <param name="dItem">DiagramItem where to start</param>
    /// <param name="queryText">query to be executed</param>
    /// <returns> DiagramItemCollection </returns>
    private static DiagramItemCollection ExequteQuery(DiagramItem dItem, string queryText)
    {
        var result = new DiagramItemCollection();
        var dic = new DiagramItemCollection();
        dic.Add(dItem);

        // The starting item is wrapped in a one-item collection so the recursion always works on a
        // set.
        CollectResult(dic, queryText, ref result);
        return result;
    }


    /// <summary>
    /// The CollectResult method collects the result items from query separated with '/'
    /// This method is recursive!
    /// </summary>
    /// <param name="dItems">DiagramItemCollection with containing objects</param>
    /// <param name="queryText">query to be executed</param>
    /// <param name="collectItems">items which are result from query</param>
    private static void CollectResult(DiagramItemCollection dItems, string queryText, ref DiagramItemCollection collectItems)
    {
        queryText = queryText.Trim();
        if (collectItems == null)
            collectItems = new DiagramItemCollection();

        if (string.IsNullOrEmpty(queryText))
            return;

        if (dItems.Count == 0)
            return;

        string err = string.Empty;
        string key;
        string subquery;

        // cut the query and take the first part of it until querySeparator
        string[] queryParts = queryText.Split(new string[] {GQueryKeys.querySeparator}, StringSplitOptions.RemoveEmptyEntries);

        string predicat = string.Empty;

        if (queryParts.Length > 1)
        { // join the query parts except the first one
            subquery = queryParts[0];
            queryText = string.Empty;
            // Rebuilds the rest of the query from parts 1 to n-1. For "a/b/c", subquery is "a" and
            // queryText becomes "b/c".
            for (int i = 1; i < queryParts.Length - 1; i++)
                queryText += queryParts[i] + GQueryKeys.querySeparator; queryText += queryParts[queryParts.Length - 1];
        }
        else
        {
            subquery = queryText;
            queryText = string.Empty;
        }

        // In "links[tag==1]", the key is "links" and the predicate is "tag==1". Any text after a
        // second "[" is ignored.
        string[] keyPredicat = subquery.Split(new string[] {GQueryKeys.predicatStart, GQueryKeys.predicatEnd}, StringSplitOptions.RemoveEmptyEntries);
        if (keyPredicat.Length > 0)
            key = keyPredicat[0];
        else
            key = subquery;

        if (keyPredicat.Length > 1)
            predicat = keyPredicat[1];

        // incorrect query
        if (string.IsNullOrEmpty(key) || !GQueriesHash.ContainsKey(key))
        {
            err = "Incorrect query syntax: " + key;
            throw new ArgumentException(err);
        }

        // "current" keeps the current items as they are.
        if (key == GQueryKeys.current)
        {
            collectItems = new DiagramItemCollection();
            foreach (DiagramItem item in dItems)
                collectItems.Add(item);

            CollectResult(dItems, queryText, ref collectItems);

            return;
        }

        QueryMethod gMethodFunctionality = GQueriesHash[key];

        DiagramItemCollection rItems = new DiagramItemCollection();
        foreach (DiagramItem item in dItems)
        {
            DiagramItemCollection result = new DiagramItemCollection();
            object obj = null;
            try
            {
                obj = gMethodFunctionality(item, predicat, out err);
            }
            catch (ArgumentException)
            {
                throw;
            }
            if (obj != null && obj is DiagramItemCollection)
            {
                result = (DiagramItemCollection)obj;
            }

            if (!string.IsNullOrEmpty(err))
            {
                // The position is taken as the first place the remaining query text appears in the
                // whole query, so a repeated part can give an earlier position.
                int place = WholeQuery.IndexOf(queryText);

                err += "problem at position: " + place.ToString();

                collectItems = null;
                throw new ArgumentException(err);
            }

            // Results from every item are merged without duplicates, in the order they were first
            // seen.
            rItems = GQueryCommon.UnionCollections(rItems, result);
        }
        collectItems = rItems;
        // if no results - stop execution
        if (rItems.Count > 0)
        {
            CollectResult(rItems, queryText, ref collectItems);
        }
        else
        {
            return;
        }
    }


    /// <summary>
    /// The compile query method checks the correcness of the syntax of the query
    /// </summary>
    /// <param name="txtQuery">query to be checked</param>
    /// <param name="mssgText">message about the error if such exists</param>
    public static bool CompileQuery(string txtQuery, out string mssgText)
    {
        mssgText = string.Empty;
        if (string.IsNullOrEmpty(txtQuery))
        {
            mssgText = "No query to be executed.";
            return false;
        }

        InitializeQueryKeys();

        string present = string.Empty;

        string[] query = txtQuery.Split(new string[] {GQueryKeys.querySeparator}, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < query.Length; i++)
        {
            present += query[i] + GQueryKeys.querySeparator;

            string[] keyPredicat = query[i].Split(new string[] {GQueryKeys.predicatStart, GQueryKeys.predicatEnd}, StringSplitOptions.RemoveEmptyEntries);

            // A part made only of brackets leaves keyPredicat empty and is reported as incorrect
            // syntax.
            if (keyPredicat.Length == 0 || !GQueriesHash.ContainsKey(keyPredicat[0]))
            {
                mssgText = "Incorrect query syntax: " + (keyPredicat.Length > 0 ? keyPredicat[0] : query[i]);
                int place = present.Length;
                mssgText += "\nproblem at position: " + place.ToString();
                return false;
            }

            if (keyPredicat.Length > 1)
            {
                // Its return value is ignored; only mssgText shows whether it failed.
                CompilePredicates(keyPredicat[1], out mssgText);

                if (!string.IsNullOrEmpty(mssgText))
                    return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Evaluates the predicates against the given object
    /// </summary>
    /// <param name="diagramItem">object on which predicates will be calculated</param>
    /// <param name="predicates">contains predicates</param>
    /// <returns>true if there are no predicates or they evaluate to true</returns>
    private static bool CheckPredicatesStatement(object diagramItem, string predicates)
    {
        if (string.IsNullOrEmpty(predicates))
            return true;

        // Square brackets are put around the predicate text before it is passed to the scripting
        // compiler.
        string syntax = string.Format("[{0}]", predicates);
        ByteCode bcode = null;
        try
        {
            bcode = Compiler.Compile(syntax, false);
        }
        catch
        {
            return false;
        }

        object result = null;
        try
        {
            result = bcode.Evaluate(new EvaluationContext(diagramItem));

            if (result == null)
                return false;
        }
        catch
        {
            return false;
        }

        try
        {
            return bool.Parse(result.ToString());
        }
        catch
        {
            return false;
        }
    }


    /// <summary>
    /// Checks if the predicates from the add-on syntax is allowed one
    /// </summary>
    /// <param name="predicateName">predicate typed in the syntax</param>
    /// <returns>true for tag, text and weight</returns>
    private static bool IsAllowedType(string predicateName)
    {
        return (predicateName == GQueryKeys.predicatTag || predicateName == GQueryKeys.predicatText ||
               predicateName == GQueryKeys.predicatWeight) ;
    }
    

    /// <summary>
    /// Checks that every predicate compares a property name with a value
    /// </summary>
    /// <param name="splitSyntax">predicates of a single query part</param>
    /// <param name="mssgText">message about the error if such exists</param>
    /// <returns>always false</returns>
    private static bool CompilePredicates(string splitSyntax, out string mssgText)
    {
        mssgText = string.Empty;

        string[] operators = splitSyntax.Split(
            new string[] {
                    GQueryKeys.logicalAND,
                    GQueryKeys.logicalOR
            }, StringSplitOptions.RemoveEmptyEntries);

        foreach (string op in operators)
        {

            string[] predicateExpressions = op.Split(
              new string[] {
                        GQueryKeys.operatorDifferent,
                        GQueryKeys.operatorGreatOREqual,
                        GQueryKeys.operatorLessOREqual,
                        GQueryKeys.operatorEqual,
                        GQueryKeys.operatorLess,
                        GQueryKeys.operatorGreat
              }, StringSplitOptions.RemoveEmptyEntries);

            // there should be two sybols: property name and property value to be compared to
            if (predicateExpressions.Length != 2)
            {
                mssgText = "Error in the following part of the query: " + op;
                return false;
            }
        }
        return false;
    }


    /// <summary>
    /// Retrieves the incoming links of given object
    /// </summary>
    /// <param name="dItem">object that is investedgated</param>
    /// <returns>the incoming links that match the predicates</returns>
    public static DiagramItemCollection IncomingLinks(DiagramItem dItem, string predicates, out string mssgbox)
    {
        mssgbox = string.Empty;

        if (!string.IsNullOrEmpty(mssgbox))
            return null;

        DiagramNode nItem = dItem as DiagramNode;

        if (nItem == null)
        {
            mssgbox = "Wrong sequence: ";
            return null;
        }

        DiagramItemCollection items = new DiagramItemCollection();

        DiagramLinkCollection col = nItem.GetAllIncomingLinks();
        foreach (DiagramLink l in col)
        {
            if (CheckPredicatesStatement(l, predicates))
                items.Add(l);
        }

        return items;
    }


    /// <summary>
    /// Retrieves the outgoing links of given object
    /// </summary>
    /// <param name="dItem">object that is investedgated</param>
    /// <returns>the outgoing links that match the predicates</returns>
    public static DiagramItemCollection OutgoingLinks(DiagramItem dItem, string predicates, out string mssgbox)
    {
        mssgbox = string.Empty;

        DiagramNode nItem = dItem as DiagramNode;

        if (nItem == null)
        {
            mssgbox = "Wrong sequence: ";
            return null;
        }

        DiagramItemCollection items = new DiagramItemCollection();

        DiagramLinkCollection col = nItem.GetAllOutgoingLinks();
        foreach (DiagramLink l in col)
        {
            if (CheckPredicatesStatement(l, predicates))
                items.Add(l);
        }

        return items;
    }

    
    /// <summary>
    /// Retrieves the outgoing and ingoing links of given object
    /// </summary>
    /// <param name="dItem">object that is investedgated</param>
    /// <returns>the links that match the predicates</returns>
    public static DiagramItemCollection Links(DiagramItem dItem, string predicates, out string mssgbox)
    {
        mssgbox = string.Empty;

        DiagramNode nItem = dItem as DiagramNode;

        if (nItem == null)
        {
            mssgbox = "Wrong sequence: ";
            return null;
        }

        DiagramItemCollection items = new DiagramItemCollection();

        DiagramLinkCollection col = nItem.GetAllLinks();
        foreach (DiagramLink l in col)
        {
            if (CheckPredicatesStatement(l, predicates))
                items.Add(l);
        }

        return items;
    }


    /// <summary>
    /// Retrieves the parent of given object
    /// </summary>
    /// <param name="dItem">object that is investedgated</param>
    /// <returns>collection with the master item, if there is one</returns>
    public static DiagramItemCollection Parent(DiagramItem dItem, string predicates, out string mssgbox)
    {
        mssgbox = string.Empty;

        if (!string.IsNullOrEmpty(mssgbox))
            return null;

        DiagramNode nItem = (dItem as DiagramNode);
        DiagramItemCollection items = new DiagramItemCollection();

        // For a non-node this sets the error message but still returns an empty collection rather
        // than null; CollectResult throws either way.
        if (nItem == null)
        {
            mssgbox = "Wrong sequence: ";
            return items;
        }


        if (nItem.MasterItem != null)
            items.Add(nItem.MasterItem);

        return items;
    }


    /// <summary>
    /// Retrieves the children of given node if dItem is ContainerNode
    /// </summary>
    /// <param name="dItem">DiagramItem to investigate</param>
    /// <returns>DiagramItemCollection with children </returns>
    public static DiagramItemCollection Children(DiagramItem dItem, string predicates, out string mssgbox)
    {
        mssgbox = string.Empty;

        DiagramItemCollection items = new DiagramItemCollection();
        ContainerNode container = dItem as ContainerNode;
        if (container != null)
        {
            foreach (DiagramNode child in container.Children)
            {
                if (CheckPredicatesStatement(child, predicates))
                    items.Add(child);
            }
        }

        if (dItem.SubordinateGroup == null)
            return items;

        foreach (DiagramNode child in dItem.SubordinateGroup.AttachedNodes)
        {
            if (CheckPredicatesStatement(child, predicates))
                items.Add(child);
        }

        return items;
    }


    /// <summary>
    /// Retrieves the origin of given link
    /// </summary>
    /// <param name="dItem">DiagramLink which's origin is needed</param>
    /// <returns>DiagramItemCollection with single object or empty collection if an error occures</returns>
    public static DiagramItemCollection Origin(DiagramItem dItem, string predicates, out string mssgbox)
    {
        mssgbox = string.Empty;
        DiagramLink link = dItem as DiagramLink;
        if (link == null)
        {
            mssgbox = "Wrong sequence: ";
            return null;
        }

        DiagramItemCollection items = new DiagramItemCollection();

        if (CheckPredicatesStatement(link.Origin, predicates))
            items.Add(link.Origin);

        return items;
    }
    

    /// <summary>
    /// Retrieves the destination of given link
    /// </summary>
    /// <param name="dItem">DiagramLink which's destination is needed</param>
    /// <returns>DiagramItemCollection with single object or empty collection if an error occures</returns>
    public static DiagramItemCollection Destination(DiagramItem dItem, string predicates, out string mssgbox)
    {
        mssgbox = string.Empty;
        DiagramLink link = dItem as DiagramLink;
        // Unlike Origin, a non-link returns null without an error message, so it is dropped
        // silently instead of causing a failure.
        if (link == null)
            return null;

        DiagramItemCollection items = new DiagramItemCollection();
        
        if (CheckPredicatesStatement(link.Destination, predicates))
            items.Add(link.Destination);

        return items;
    }


    // nodes-> nodes of link: predicates
    public static DiagramItemCollection Nodes(DiagramItem dItem, string predicates, out string mssgbox)
    {
        mssgbox = string.Empty;
        DiagramLink link = dItem as DiagramLink;
        if (link == null)
        {
            mssgbox = "Wrong sequence: ";
            return null;
        }
        DiagramItemCollection items = new DiagramItemCollection();

        // Destination comes before origin in the result. A self-loop adds the same node twice.
        DiagramNodeCollection col = new DiagramNodeCollection();
        col.Add(link.Destination);
        col.Add(link.Origin);

        foreach (DiagramNode node in col)
        {
            if (CheckPredicatesStatement(node, predicates))
                items.Add(node);
        }

        return items;
    }

    /// <summary>
    /// Retrieves the given item itself if it matches the predicates
    /// </summary>
    /// <param name="dItem">DiagramItem to investigate</param>
    /// <returns>DiagramItemCollection with the item or empty collection</returns>
    public static DiagramItemCollection ForEach(DiagramItem dItem, string predicates, out string mssgbox)
    {
        mssgbox = string.Empty;

        DiagramItemCollection result = new DiagramItemCollection();
        if (CheckPredicatesStatement(dItem, predicates))
            result.Add(dItem);

        return result;
    }
}

internal static  class GQueryCommon
{
    public static DiagramItemCollection UnionCollections(DiagramItemCollection dc1, DiagramItemCollection dc2)
    {
        foreach (DiagramItem item in dc2)
            if (!dc1.Contains(item))
                dc1.Add(item);

        return dc1;
    }


    public static DiagramLinkCollection UnionCollections(DiagramLinkCollection dc1, DiagramLinkCollection dc2)
    {
        foreach (DiagramLink item in dc2)
            if (!dc1.Contains(item))
                dc1.Add(item);

        return dc1;
    }


    public static DiagramNodeCollection UnionCollections(DiagramNodeCollection dc1, DiagramNodeCollection dc2)
    {
        foreach (DiagramNode item in dc2)
            if (!dc1.Contains(item))
                dc1.Add(item);

        return dc1;
    }
}
