-- The API consumer of this installation: the web configuration names its key in the APIConsumerKey setting. Its domain
-- name, the web host's address, replaces the DOMAIN setting in the addresses built from the settings.
INSERT INTO dbo.APIConsumer (consumerkey, consumersecret, appname, domainname, maxtipicount)
VALUES ('3f6c2a1e-9b7d-4c58-a2e4-5d1b8f0c7e93', 'b8e2d4f6a1c3e5f7091b2d3c4e5f6a7b', N'LearningPlatform', N'http://127.0.0.1:8080/', 0)
