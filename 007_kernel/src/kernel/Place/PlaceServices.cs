/*
 * Manages the link between a message and its classroom place through DalPlace. It reads the
 * classroom places for a message, adds or removes links, and replaces a message's classroom by
 * deleting and then adding.
 */
using System.Collections.Generic;
using System.Linq;
using Dal.Place;
using Entities;
using kernel.Mapping;

namespace kernel.Place
{
    public static class PlaceServices
    {
        #region Classroom Management
        public static List<EntityPlace> GetClassRoom(int? messageId)
        {        
            // messageId may be null and is passed to the DAL as is, filtered to the ClassRoom
            // place type.
            var ds = DalPlace.GetPlace(messageId, Enums.PlaceType.ClassRoom);

            var mapper = new Mapper<EntityPlace>();
            return mapper.MapList(ds);
        }

        public static int GetClassRoomIdByMessageId(int messageId)
        {
            var places = GetClassRoom(messageId);
            // 0 is the result when the message has no classroom. Otherwise the Id of the first
            // mapped place is returned.
            return places.Any() ? places.First().Id : 0;
        }

        public static int PlaceAddTo(int messageId, int placeId)
        {
            return DalPlace.PlaceAddTo(messageId, placeId);
        }

        public static void PlaceDeleteFrom(int messageId, Enums.PlaceType type)
        {
            // The enum is sent to the DAL as its int value.
            DalPlace.PlaceDeleteFrom(messageId, (int)type);
        }

        public static int UpdatePlaceMessage(int messageId, int placeId)
        {
            // Classroom-type links are removed before the add, and PlaceAddTo's result is
            // returned.
            PlaceDeleteFrom(messageId, Enums.PlaceType.ClassRoom);
            return PlaceAddTo(messageId, placeId);
        }
        
        #endregion

    }
}
