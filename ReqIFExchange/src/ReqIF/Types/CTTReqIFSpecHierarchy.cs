/*
 * Wraps one node of a specification's hierarchy tree and exposes it lazily. Child wrappers, the
 * referenced spec object, the full descendant count and the set of editable attributes are each
 * built on first use and then cached. Each child wrapper keeps a reference to the wrapper that
 * created it, so Parent is set for every node reached through Children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReqIFSharp;

namespace ReqIFExchange.ReqIF.Types
{
	public class CTTReqIFSpecHierarchy : CTTReqIFObject
	{
		private readonly SpecHierarchy        specHierarchy;
		private          List<CTTReqIFSpecHierarchy> children;

		private HashSet<string> editableAttributeIndex;

		private CTTReqIFSpecObject specObject;
		private int                totalChildrenCount = -1;

		public CTTReqIFSpecHierarchy(SpecHierarchy specHierarchy, CTTReqIFSpecHierarchy parent = null) : base(
			specHierarchy)
		{
			this.specHierarchy = specHierarchy;
			Parent             = parent;
		}

		// ReSharper disable once UnusedMember.Global
		public CTTReqIFSpecHierarchy Parent { get; private set; }

		/// <summary>
		/// Root refers to the specification that owns this tree.
		/// </summary>
		public CTTReqIFIdentifier ParentSpecificationID => new CTTReqIFIdentifier(specHierarchy.Root);

		public IReadOnlyList<CTTReqIFSpecHierarchy> Children
		{
			get
			{
				if (children == null)
				{
					// recursive call to SpecHierarchy children to build 
					// other CTTReqIFSpecHierarchy
					children = specHierarchy.Children
						.Select(x => new CTTReqIFSpecHierarchy(x, this)).ToList();
				}
				return children;
			}
		}
		
		public bool IsEditable()
		{
			// Defaults to editable; only an explicitly specified flag can make the node read-only.
			bool result = true;
			if(specHierarchy != null)
			{
				if (((AccessControlledElement) specHierarchy).IsEditableSpecified)
					result = ((AccessControlledElement) specHierarchy).IsEditable;
			}

			return result;
		}
		
		public bool IsTableInternal()
		{
			return specHierarchy?.IsTableInternal ?? false;
		}

		public int GetFullChildCount()
		{
			// -1 marks the count as not yet computed, since 0 is a valid count. The recursion adds
			// each child's own descendants: a node with 2 children, one of which has 3 children,
			// yields 2 + 3 = 5. The cached value is not refreshed afterwards.
			if (totalChildrenCount < 0)
			{
				totalChildrenCount = Children?.Count ?? 0;
				foreach (CTTReqIFSpecHierarchy spec in Children)
				{
					totalChildrenCount += spec.GetFullChildCount();
				}
			}

			return totalChildrenCount;
		}

		public bool IsAttributeValueEditable(CTTReqIFIdentifier identifier)
		{
			if (editableAttributeIndex == null)
			{
				IndexEditableAttributes();
			}

			bool result = true;
            // An empty editable list means no restriction, so every attribute counts as editable;
            // otherwise only the listed ReqIF IDs are editable.
            if (editableAttributeIndex != null && editableAttributeIndex.Any())
			{
				result = editableAttributeIndex.Contains(identifier.ReqIFID);
			}

			return result;
		}

		public CTTReqIFSpecObject GetSpecObject()
		{
			if (specObject == null && specHierarchy != null)
			{
				// Built on the first call and reused on later calls.
				specObject = new CTTReqIFSpecObject(specHierarchy.Object);
			}

			return specObject;
		}

		private void IndexEditableAttributes()
		{
			// ToArray below forces the lazy Select to run, so every identifier is actually added
			// to the index.
			if (specHierarchy != null)
			{
				if (editableAttributeIndex == null)
				{
					editableAttributeIndex = new HashSet<string>();
				}
				else
				{
					editableAttributeIndex.Clear();
				}

				// ReSharper disable once IteratorMethodResultIsIgnored
				specHierarchy.EditableAtts.Select(x => editableAttributeIndex.Add(x.Identifier)).ToArray();
            }
		}
	}
}
