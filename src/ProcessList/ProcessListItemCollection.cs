/*
 * Stores the items of one ProcessList and repaints that list after each change. Adding or
 * inserting an item sets the list as its owner, and the removal methods skip input they cannot act
 * on before invalidating. Items can be looked up by text, by text and value, by value or by index,
 * and each lookup returns the first match or null. Failed builds a separate collection of the
 * failed items with the same owner, and ClearRunning resets every running item's flag before a
 * single repaint.
 */
using System.Collections;
using System.ComponentModel;
using System.Reflection;
namespace CustomControls.ProcessList
{
	[DefaultMemberAttribute("Item"), DescriptionAttribute("A Collection of ProcessList Items")]public class ProcessListItemCollection : CollectionBase
	{
		private ProcessList owner;
		
		
		public ProcessListItemCollection(ProcessList own)
		{
			owner = own;
		
			// This is the class's own Clear rather than the base one, so constructing a collection
			// already invalidates the owner.
			Clear();
		}
		#region "   Methods    "
		public ProcessListItem Item(string text, int value)
		{
			int i = 0;
			while (i < List.Count)
			{
				if (((ProcessListItem) List[i]).Text.Equals(text))
				{
					int itemValue = ((ProcessListItem) List[i]).Value;
					// Both text and value must match; an item with the right text but a different
					// value is skipped and the search continues.
					if (itemValue.Equals(value))
					{
						return (ProcessListItem) List[i];
					}
				}
				i = i + 1;
			}
			
			return null;
		}
		public ProcessListItem Item(string text)
		{
			int i = 0;
			while (i < List.Count)
			{
				if (((ProcessListItem) List[i]).Text.Equals(text))
				{
					return (ProcessListItem) List[i];
				}
				i = i + 1;
			}
			
			return null;
		}
		public ProcessListItem Item(int index)
		{
			if ((index >= 0) && (index < List.Count))
			{
				return (ProcessListItem) List[index];
			}
			else
			{
				return null;
			}
		}
		
		public ProcessListItem GetItemByValue(int value)
		{
			int i = 0;
			while (i < List.Count)
			{
				int itemValue = ((ProcessListItem) List[i]).Value;
				if (itemValue.Equals(value))
				{
					return (ProcessListItem) List[i];
				}
				i = i + 1;
			}
			
			return null;
		}
		
		public ProcessListItem Add(ProcessListItem item)
		{
			
			item.owner = owner;
			List.Add(item);
			owner.Invalidate();
			return (ProcessListItem) List[List.Count - 1];
		}
		
		public void AddRange(ProcessListItemCollection items)
		{
			
			IEnumerator enumerator = items.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// Each Add also invalidates, so the owner is repainted once per item and then once
				// more below.
				Add((ProcessListItem) enumerator.Current);
			}
			
			//Force a redraw
			owner.Invalidate();
		}
		
		public int IndexOf(ProcessListItem item)
		{
			return	List.IndexOf(item);
		}
		
		public void Insert(int index, ProcessListItem item)
		{
			item.owner = owner;
			List.Insert(index, item);
			//Force a redraw
			owner.Invalidate();
		}
		public void Remove(ProcessListItem item)
		{
			int i = IndexOf(item);
			// An item that is not in the list returns here with no removal and no repaint.
			if (i < 0)
			{
				return;
			}
			List.Remove(item);
			//Force a redraw
			owner.Invalidate();
		}
		public void RemoveAt(int index)
		{
			//Protect against "Argument out of bounds" errors
			if (index < 0 || index >= List.Count)
			{
				return;
			}
			List.RemoveAt(index);
			//Force a redraw
			owner.Invalidate();
		}
		
		public void Clear()
		{
			List.Clear();
			//Force a redraw
			owner.Invalidate();
		}
		
		
		public ProcessListItemCollection Failed()
		{
			ProcessListItemCollection toReturn = new ProcessListItemCollection(owner);
			
			IEnumerator enumerator = List.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ProcessListItem item = (ProcessListItem) enumerator.Current;
				if (item.Failed)
				{
					// Added through the inner List rather than Add, so each item keeps its
					// existing owner and the owner is not invalidated once per item.
					toReturn.List.Add(item);
				}
			}
			
			return toReturn;
		}
		
		public void ClearRunning()
		{
			
			IEnumerator enumerator = List.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ProcessListItem item = (ProcessListItem) enumerator.Current;
				if (item.Running)
				{
					// Only the flag changes inside the loop; the single Invalidate after the loop
					// repaints all the changed items at once.
					item.Running = false;
				}
			}
			
			owner.Invalidate();
		}
		
		
		public bool Contains(ProcessListItem item)
		{
			return	List.Contains(item);
		}
		#endregion
		
		//Constraints: only ProcessListItem items can be added. Throws an ArgumentException otherwise
		protected override void OnValidate(object value)
		{
			if (! value.GetType().IsAssignableFrom(typeof(ProcessListItem)))
			{
				throw new System.ArgumentException("value must be of type ProcessListItem.", "value");
			}
		}
   }
}
