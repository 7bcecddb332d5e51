/*
 * Passes place calls through to DalPlace, maps the DataSet results into EntityPlace objects, and
 * attaches places to messages.
 */
using System.Collections.Generic;
using Dal.Place;
using Entities;
using kernel.Enums;

namespace Services
{
    public static class ServicesPlace
    {
        /// <summary>
        /// Both arguments go to the data layer unchanged; placeType defaults to the enum value 0
        /// and messageId may be null.
        /// </summary>
        public static List<EntityPlace> GetPlaceByType(int? messageId, PlaceType placeType = 0)
        {
            var ds = DalPlace.GetPlace(messageId, placeType);
            var mapper = new Mapper<EntityPlace>();
            return mapper.MapList(ds);
        }

        public static int PlaceAddTo(int messageId, int placeId)
        {
            return DalPlace.PlaceAddTo(messageId, placeId);
        }

        public static void PlaceDeleteFrom(int messageId, int? type)
        {
            DalPlace.PlaceDeleteFrom(messageId, type);
        }

        public static EntityPlace Get(int id)
        {
            var ds = DalPlace.Get(id);
            var mapper = new Mapper<EntityPlace>();
            return mapper.MapRow(ds);
        }

        public static EntityPlace GetByExtId(string extId, int projectId)
        {
            var ds = DalPlace.GetByExtId(extId, projectId);
            var mapper = new Mapper<EntityPlace>();
            return mapper.MapRow(ds);
        }

        public static List<EntityPlace> GetAll(int projectId)
        {
            var ds = DalPlace.GetAll(projectId);
            var mapper = new Mapper<EntityPlace>();
            return mapper.MapList(ds);
        }

        /// <summary>
        /// Inserts the place and reloads it with the returned id, so the caller gets the stored row
        /// rather than the given arguments.
        /// </summary>
        public static EntityPlace Create(string Name, string Address, int capacity, int type, int weight, int projectId)
        {
            return Get(DalPlace.Create(Name, Address, capacity, type, weight, projectId));
        }

        public static int Update(EntityPlace place)
        {
            // The row is found by place.Id, and the Type enum is sent as its integer value.
            return DalPlace.Update(place.Id, place.Name, place.Address, place.Capacity, (int)place.Type, place.Weight, place.ExtId);
        }

        public static int Delete(int Id)
        {
            return DalPlace.Delete(Id);
        }
    }
}
