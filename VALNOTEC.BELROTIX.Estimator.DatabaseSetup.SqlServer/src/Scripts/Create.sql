-- EstimatorFLEX schema: the tables the setup writes and reads.
create table [SecurityRole] (
    [Id] uniqueidentifier not null primary key,
    [Name] nvarchar(255) not null,
    [Description] nvarchar(255) null
);
go
create table [SecurityRolePermission] (
    [SecurityRoleId] uniqueidentifier not null,
    [Feature] int not null,
    [PermissionSet] int not null,
    primary key ([SecurityRoleId], [Feature])
);
go
create table [User] (
    [Id] uniqueidentifier not null primary key,
    [Name] nvarchar(255) not null,
    [Email] nvarchar(255) not null,
    [Password] varbinary(64) not null,
    [Salt] varbinary(64) not null,
    [Disabled] bit not null,
    [LoginCount] int not null,
    [LoginType] int not null,
    [SecurityRoleId] uniqueidentifier not null,
    [ExternalId] nvarchar(255) null
);
go
create table [UserTaggable] (
    [Id] uniqueidentifier not null primary key,
    [SourceId] uniqueidentifier not null
);
go
create table [SystemActivity] (
    [Id] uniqueidentifier not null primary key,
    [Source] uniqueidentifier not null
);
go
create table [CompanyData] (
    [Id] uniqueidentifier not null primary key,
    [CompanyName] nvarchar(255) not null
);
go
create table [ReportDefaults] (
    [Id] uniqueidentifier not null primary key,
    [Settings] nvarchar(4000) not null
);
go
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
