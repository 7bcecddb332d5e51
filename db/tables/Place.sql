-- Places of a project where events and sessions are held, of a Type (kernel.Enums.PlaceType) (the legacy EntityPlace;
-- DalPlace writes Name, Address, Capacity, Type, weight and ext_id).
CREATE TABLE dbo.Place (
	Id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
	ProjectId int NOT NULL,
	Name varchar(50) NOT NULL,
	Address varchar(100) NULL,
	Capacity int NOT NULL DEFAULT 0,
	Type int NOT NULL DEFAULT 0,
	weight int NOT NULL DEFAULT 0,
	Code varchar(50) NULL,
	ext_id varchar(50) NULL
)
