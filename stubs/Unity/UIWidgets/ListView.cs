// Stand-in for the UIWidgets package's list view: one row per data item, in the data's order, each
// made from the row template and filled by the row's SetData.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UIWidgets
{
    public interface IViewData<T>
    {
        void SetData(T item);
    }

    public class ListViewItem : MonoBehaviour
    {
    }

    public class ObservableList<T> : IEnumerable<T>
    {
        readonly List<T> items;

        internal event Action OnChange;

        public ObservableList(IEnumerable<T> items)
        {
            this.items = new List<T>(items);
        }

        public T this[int index]
        {
            get { return items[index]; }
        }

        public void Sort(Comparison<T> comparison)
        {
            items.Sort(comparison);
            OnChange?.Invoke();
        }

        public void Reverse()
        {
            items.Reverse();
            OnChange?.Invoke();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ListViewCustom<TItem, TData> : MonoBehaviour where TItem : ListViewItem, IViewData<TData>
    {
        public TItem DefaultItem;
        public UnityEvent<int, ListViewItem> OnSelect = new UnityEvent<int, ListViewItem>();

        readonly List<TItem> rows = new List<TItem>();
        ObservableList<TData> dataSource;
        int selectedIndex = -1;

        public ObservableList<TData> DataSource
        {
            get
            {
                if (dataSource == null)
                {
                    DataSource = new ObservableList<TData>(new TData[0]);
                }
                return dataSource;
            }
            set
            {
                if (dataSource != null)
                {
                    dataSource.OnChange -= UpdateRows;
                }
                dataSource = value;
                dataSource.OnChange += UpdateRows;
                UpdateRows();
            }
        }

        public TData SelectedItem
        {
            get { return dataSource[selectedIndex]; }
        }

        /// <summary>
        /// Setting a row's index selects it and raises OnSelect; -1 clears the selection.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                selectedIndex = value;
                if (value >= 0)
                {
                    OnSelect.Invoke(value, rows[value]);
                }
            }
        }

        void UpdateRows()
        {
            foreach (TItem row in rows)
            {
                Destroy(row.gameObject);
            }
            rows.Clear();

            foreach (TData item in dataSource)
            {
                TItem row = Instantiate(DefaultItem);
                row.transform.SetParent(transform);
                row.gameObject.SetActive(true);
                row.SetData(item);
                rows.Add(row);
            }
        }
    }
}
