/*
 * Carries one page of results together with the total number of matching items before paging, so a
 * caller can work out the page count.
 */
using System.Collections.Generic;

namespace ObdeNix.ALPR.Repository.Base
{
    public class PaginationData<T>
    {
        public List<T> Items { get; set; }

        public int TotalItems { set; get; }

        public PaginationData()
        {
        }

        public PaginationData(List<T> items, int totalItems)
        {
            Items = items;
            TotalItems = totalItems;
        }
    }
}
