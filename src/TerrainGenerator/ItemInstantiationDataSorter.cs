using System.Collections.Generic;
using UnityEngine;

namespace QuickTerrain2D
{
    public class ItemInstantiationDataSorter
    {

        //list of items
        private List<List<ItemInstantiationData>> itemGroups;

        //conglomerate list that stores the items already sorted
        private List<List<ItemInstantiationData>> sortedItemGroup;

        /// <summary>
        /// Rises only alongside itemGroups.Add, so it equals itemGroups.Count and groupsCreated - 1
        /// indexes the last group.
        /// </summary>
        private int groupsCreated;

        //constructor
        public ItemInstantiationDataSorter()
        {
            itemGroups = new List<List<ItemInstantiationData>>();
        }

        /** 
        * Adds an item.  But there's a catch!
        * 
        * If the item added is null, the item list will stop adding items to the current group and switch to a brand new one.
        * 
        * Basically, if you want to create another category it's a good idea to add a null entry inbetween the categories.
        */

        public void AddItem(ItemInstantiationData item)
        {
            //if the item is null, prepare to add to a new item grouping
            if (item == null)
            {
                // A null before any real item is ignored, so the first group is only made by the
                // first non-null item.
                if (groupsCreated > 0)
                {
                    // Only a non-empty last group is closed, so repeated nulls never leave empty
                    // groups behind.
                    if (itemGroups[groupsCreated - 1].Count > 0)
                    {
                        itemGroups.Add(new List<ItemInstantiationData>());
                        groupsCreated++;
                    }
                }
            }
            else
            {
                if (itemGroups.Count == 0)
                {
                    itemGroups.Add(new List<ItemInstantiationData>());
                    groupsCreated++;
                }
                //add this item to the last item grouping
                itemGroups[groupsCreated - 1].Add(item);
            }
        }

        public List<List<ItemInstantiationData>> GetSortedItemGroups()
        {
            SortItemGroups();
            return (sortedItemGroup);
        }

        private void SortItemGroups()
        {
        }


        private int FindGreatestWeight(List<ItemInstantiationData> list)
        {
            // The list must be non-empty. Seeding with the first weight keeps negative weights
            // correct; weights 3, 7, 5 give 7.
            int greatestValue = list[0].weight;
            foreach (ItemInstantiationData item in list)
            {
                if (item.weight > greatestValue)
                {
                    greatestValue = item.weight;
                }
            }
            return (greatestValue);
        }

    }

}
