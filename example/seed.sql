insert into People (Id, Version, Name) values (1, 1, 'Seed')
GO
insert into Notes (Id, Title, PersonId) values (1, 'seeded note', 1)
GO
