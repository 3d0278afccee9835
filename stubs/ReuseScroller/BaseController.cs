// Stand-in for ReuseScroller, the recycling list: the controller shows one cell per item, cloned from
// the cell template that the scene puts under it, and reuses the cells that it made.
using System.Collections.Generic;
using UnityEngine;

namespace ReuseScroller
{
	public abstract class BaseCell<T> : MonoBehaviour
	{
		public abstract void UpdateContent(T item);
	}

	public class BaseController<T> : MonoBehaviour
	{
		BaseCell<T> template;
		List<BaseCell<T>> cells = new List<BaseCell<T>>();
		List<T> data;

		protected virtual void Start()
		{
			FindTemplate();
		}

		void FindTemplate()
		{
			if (template)
			{
				return;
			}
			foreach (Transform child in transform.children)
			{
				template = template ? template : child.GetComponent<BaseCell<T>>();
			}
			template.gameObject.SetActive(false);
		}

		public List<T> CellData
		{
			get { return data; }
			set
			{
				data = value;
				FindTemplate();
				for (int i = 0; i < data.Count; i++)
				{
					if (i == cells.Count)
					{
						BaseCell<T> cell = Instantiate(template, template.transform.position + Vector3.down * i, template.transform.rotation);
						cell.transform.parent = transform;
						cells.Add(cell);
					}
					cells[i].gameObject.SetActive(true);
					cells[i].UpdateContent(data[i]);
				}
				for (int i = data.Count; i < cells.Count; i++)
				{
					cells[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
