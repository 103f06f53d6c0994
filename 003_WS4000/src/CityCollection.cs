/*
 * Wraps an ObjCollection of CityClass objects: each method forwards to the underlying collection
 * and casts any result back to CityClass. Clone copies the underlying collection through its own
 * Clone. setEqual copies another collection's contents into this one's existing ObjCollection
 * rather than replacing it. toCityD converts each city to its serializable CityD form for storage.
 */
using System;

namespace WS4000
{
    [Serializable()]
    public class CityCollection : ICloneable
    {
        private ObjCollection _cities;

        public CityCollection()
        {
            _cities = new ObjCollection();
        }

        /// <summary>
        /// The limit given here is later read back through capacity() by toCityD and ConfigD, so
        /// rebuilt collections keep the same limit.
        /// </summary>
        public CityCollection(int maxNum)
        {
            _cities = new ObjCollection(maxNum);
        }

        public bool isMatch(ref CityCollection cityList)
        {
            return _cities.isMatch(cityList._cities);
        }

        public object Clone()
        {
            return MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        private new object MemberwiseClone()
        {
            CityCollection tmp = new CityCollection();

            tmp._cities = (ObjCollection)_cities.Clone();

            return tmp;
        }

        public void setEqual(ref CityCollection other)
        {
            _cities.setEqual(other._cities);
        }

        public void addCity(CityClass city)
        {
            _cities.add(city);
        }

        public object findCity(CityClass city)
        {
            return _cities.find(city);
        }

        /// <summary>
        /// Builds a probe city with only name and state set; its station id, zone and display name
        /// stay null. The result of the lookup is cast to CityClass.
        /// </summary>
        public CityClass findCity(string cityName, string cityState)
        {
            CityClass city = new CityClass();

            city.Name = cityName;
            city.State = cityState;

            return ((CityClass)findCity(city));
        }

        public bool isFull()
        {
            return _cities.isFull();
        }

        public bool isEmpty()
        {
            return _cities.isEmpty();
        }

        public CityClass getCity(int num)
        {
            return ((CityClass)_cities.getObj(num));
        }

        public bool cityExists(CityClass city)
        {
            return _cities.objExists(city);
        }

        public int last()
        {
            return _cities.last();
        }

        public void removeCity(CityClass city)
        {
            _cities.remove((object)city);
        }

        public void Clear()
        {
            _cities.clear();
        }

        /// <summary>
        /// Walks indices 0 through last() inclusive, so last() is the index of the final city, not
        /// a count. The new collection keeps this one's capacity.
        /// </summary>
        public ObjCollection toCityD()
        {
            ObjCollection tmp = new ObjCollection(_cities.capacity());
            int i;

            for (i = 0; i <= last(); i++)
                tmp.add(getCity(i).toCityD());

            return tmp;
        }

        public void removeCity(int num)
        {
            _cities.remove(num);
        }

        public void moveUp(int num)
        {
            _cities.moveUp(num);
        }
        
        public void moveDown(int num)
        {
            _cities.moveDown(num);
        }

        public void Sort()
        {
            _cities.Sort();
        }
    }
}
