-- Upgrade to 101: version tables.
create table [DatabaseVersion] (
    [Id] uniqueidentifier not null primary key,
    [Version] int not null,
    [Timestamp] nvarchar(100) not null,
    [User] nvarchar(255) not null
);
go
create table [StoredProceduresVersion] (
    [Id] uniqueidentifier not null primary key,
    [Version] int not null,
    [Timestamp] nvarchar(100) not null,
    [User] nvarchar(255) not null
);
go
