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
					int x = ((ProcessListItem) List[i]).Value;
					if (x.Equals(value))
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
				int ii = ((ProcessListItem) List[i]).Value;
				if (ii.Equals(value))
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
			
			IEnumerator x = null;
			ProcessListItem xx = null;
			x = items.GetEnumerator();
			while (x.MoveNext())
			{
				xx = (ProcessListItem) x.Current;
				Add(xx);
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
			List.Insert(index, item);
			//Force a redraw
			owner.Invalidate();
		}
		public void Remove(ProcessListItem item)
		{
			int i = IndexOf(item);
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
			IEnumerator ie = null;
			
			ProcessListItem tmp = null;
			ProcessListItemCollection toReturn = null;
			
			ie = null;
			tmp = null;
			
			toReturn = new ProcessListItemCollection(owner);
			
			ie = List.GetEnumerator();
			while (ie.MoveNext())
			{
				tmp = (ProcessListItem) ie.Current;
				if (tmp.Failed)
				{
					toReturn.List.Add(tmp);
				}
			}
			
			return toReturn;
		}
		
		public void ClearRunning()
		{
			
			IEnumerator xx = null;
			
			ProcessListItem temp = null;
			xx = List.GetEnumerator();
			while (xx.MoveNext())
			{
				temp = (ProcessListItem) xx.Current;
				if (temp.Running)
				{
					temp.Running = false;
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
			ProcessListItem tmp = null;
			tmp = new ProcessListItem();
			if (! value.GetType().IsAssignableFrom(tmp.GetType()))
			{
				throw new System.ArgumentException("value must be of type ProcessListItem.", "value");
			}
		}
   }
}
