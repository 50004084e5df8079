/*
 * Stores the buttons of one OutlookStyleMenu and keeps the menu in step as they are added. Each
 * Add stamps the menu as the button's owner, makes the menu one ButtonHeight taller and repaints
 * it. Buttons can be found by key, text, index or point, where the point lookup uses each button's
 * rectangle. Lookups return null when nothing matches, and Move reorders a button by removing it
 * and then reinserting it.
 */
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
			IEnumerator enumerator = List.GetEnumerator();
			while (enumerator.MoveNext())
			{
				OutlookStyleMenuButton button = (OutlookStyleMenuButton) enumerator.Current;
				// Returns the first button with this key, so when keys are duplicated the later
				// buttons are never found here.
				if (button.Key == key)
				{
					return button;
				}
			}
			return null;
		}
		
		public OutlookStyleMenuButton Item(int x, int y)
		{
			int i = 0;
			while (i < List.Count)
			{
				// Hidden buttons have an empty rectangle, so only laid-out buttons are tested, and
				// the first one whose rectangle contains the point is returned.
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
			// An index that is negative or past the end gives null rather than an exception.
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
			// Each added button grows the menu by one ButtonHeight; for example, with ButtonHeight
			// 30 and Height 90, adding a button gives a Height of 120.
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
				// The index refers to the list after the removal: with [A, B, C], moving A to 2
				// first gives [B, C], and the insert at 2 then gives [B, C, A].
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
			// An unknown key gives a null button, so this returns false and leaves the list
			// unchanged.
			return Move(GetByKey(key), index);
		}
		
		public void AddRange(OutlookStyleMenuButtonCollection items)
		{
			IEnumerator enumerator = items.GetEnumerator();
			while (enumerator.MoveNext())
			{
				// Goes through Add so that each copied button gets this menu as its owner and
				// grows the menu's height.
				Add((OutlookStyleMenuButton) enumerator.Current);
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
			if (! value.GetType().IsAssignableFrom(typeof(OutlookStyleMenuButton)))
			{
				throw new System.ArgumentException("value must be of type OutlookStyleMenuButton.", "value");
			}
		}
		
		public int CountVisible()
		{
			
			int toReturn = 0;
			
			IEnumerator enumerator = List.GetEnumerator();
			while (enumerator.MoveNext())
			{
				OutlookStyleMenuButton button = (OutlookStyleMenuButton) enumerator.Current;
				// Counts by the Visible flag only, not by whether a rectangle has been laid out.
				if (button.Visible)
				{
					toReturn = toReturn + 1;
				}
			}
			return toReturn;
		}
    }
}
