-- The recommendations of an object made to a project member, the latest first (DalRecommandation.RecommendationGet:
-- EntityIdea.Recommendations, for the current member).
CREATE PROCEDURE dbo.RecommendationGet
	@PMIdTo int,
	@ObjectType varchar(255),
	@ObjectId int
AS
BEGIN
	SET NOCOUNT ON
	SELECT r.Recommendation_id, r.PMemberIdFrom, r.PMemberIdTo, r.object_type, r.object_id, r.Message, r.[Read], r.Cdate
	FROM dbo.Recommendation r
	WHERE r.PMemberIdTo = @PMIdTo AND r.object_type = @ObjectType AND r.object_id = @ObjectId
	ORDER BY r.Cdate DESC, r.Recommendation_id DESC
END
