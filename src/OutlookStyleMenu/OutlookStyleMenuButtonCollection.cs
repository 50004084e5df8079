using System.Drawing;
using System.Collections;
using System.Reflection;
namespace CustomControls.OutlookStyleMenu
{
	[DefaultMemberAttribute("Item")]public class OutlookStyleMenuButtonCollection : CollectionBase
	{
		private OutlookStyleMenu owner;
		
		public OutlookStyleMenuButtonCollection(OutlookStyleMenu own)
		{
			owner = own;
			
			Clear();
		}
		
		public OutlookStyleMenuButton GetByKey(int key)
		{
			IEnumerator x = null;
			OutlookStyleMenuButton zz = null;
			x = List.GetEnumerator();
			while (x.MoveNext())
			{
				zz = (OutlookStyleMenuButton) x.Current;
				if (zz.Key == key)
				{
					return zz;
				}
			}
			return null;
		}
		
		public OutlookStyleMenuButton Item(int x, int y)
		{
			int i = 0;
			while (i < List.Count)
			{
				if (((OutlookStyleMenuButton) List[i]).rectangle.IsEmpty == false)
				{
					var pt = new Point(x, y);
					if (((OutlookStyleMenuButton) List[i]).rectangle.Contains(pt) == true)
					{
						return (OutlookStyleMenuButton) List[i];
					}
				}
				i = i + 1;
			}
			
			return null;
		}
		
		public OutlookStyleMenuButton Item(string text)
		{
			int i = 0;
			while (i < List.Count)
			{
				if (((OutlookStyleMenuButton) List[i]).Text.Equals(text))
				{
					return (OutlookStyleMenuButton) List[i];
				}
				i = i + 1;
			}
			
			return null;
		}
		public OutlookStyleMenuButton Item(int index)
		{
			if ((index >= 0) && (index < List.Count))
			{
				return (OutlookStyleMenuButton) List[index];
			}
			else
			{
				return null;
			}
		}
		public OutlookStyleMenuButton Add(OutlookStyleMenuButton item)
		{
			
			item.owner = owner;
			List.Add(item);
			owner.Height = owner.Height + owner.ButtonHeight;
			
			owner.Invalidate();
			
			//Return a reference to the item
			return (OutlookStyleMenuButton) List[List.Count - 1];
		}
		
		// Row is from 0 to Count-1
		public bool Move(OutlookStyleMenuButton item, int index)
		{
			if (item != null)
			{
				Remove(item);
				Insert(index, item);
				return true;
			}
			else
			{
				return false;
			}
		}
		
		public bool Move(int key, int index)
		{
			bool retVal = Move(GetByKey(key), index);
			return retVal;
		}
		
		public void AddRange(OutlookStyleMenuButtonCollection items)
		{
			IEnumerator xx = null;
			
			OutlookStyleMenuButton temp = null;
			xx = items.GetEnumerator();
			while (xx.MoveNext())
			{
				temp = (OutlookStyleMenuButton) xx.Current;
				Add(temp);
			}
		}
		
		public int IndexOf(OutlookStyleMenuButton item)
		{
			return	List.IndexOf(item);
		}
		
		public void Insert(int index, OutlookStyleMenuButton value)
		{
			List.Insert(index, value);
		}
		
		public void Remove(OutlookStyleMenuButton value)
		{
			List.Remove(value);
		}
		
		public bool Contains(OutlookStyleMenuButton item)
		{
			return	List.Contains(item);
		}
		
		//Constraints: only OutlookStyleMenuButton items can be added. Throws an ArgumentException otherwise
		protected override void OnValidate(object value)
		{
			OutlookStyleMenuButton tmp = null;
			tmp = new OutlookStyleMenuButton();
			if (! value.GetType().IsAssignableFrom(tmp.GetType()))
			{
				throw new System.ArgumentException("value must be of type OutlookStyleMenuButton.", "value");
			}
		}
		
		public int CountVisible()
		{
			
			IEnumerator xx = null;
			
			int toReturn = 0;
			
			OutlookStyleMenuButton temp = null;
			
			toReturn = 0;
			xx = List.GetEnumerator();
			while (xx.MoveNext())
			{
				temp = (OutlookStyleMenuButton) xx.Current;
				if (temp.Visible)
				{
					toReturn = toReturn + 1;
				}
			}
			return toReturn;
		}
    }
}
