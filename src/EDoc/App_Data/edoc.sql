-- EDoc schema (SQL Server). Loaded into an empty database at start.
create table edoc_folder (
    id int identity(1,1) primary key,
    foldername nvarchar(200),
    parentid int default 0,
    orderid int default 0,
    note nvarchar(max),
    types nvarchar(50),
    moduleid int default 0,
    tabid int default 0,
    path nvarchar(200),
    isdelete int default 0
);
go
create view v_folder as select * from edoc_folder where isdelete=0;
go
create table edoc_docs (
    id int identity(1,1) primary key,
    treeid int,
    uid int,
    username nvarchar(200),
    filename nvarchar(200),
    ext nvarchar(50),
    length int,
    contenttype nvarchar(200),
    docs image,
    previewdocs image,
    size float,
    guid nvarchar(50),
    ispass int default 1,
    murl nvarchar(200),
    click int default 0,
    note nvarchar(max),
    createdate datetime default getdate(),
    isdelete int default 0,
    deletedate datetime,
    deleteuser nvarchar(200)
);
go
create view v_docs as select * from edoc_docs where isdelete=0;
go
create table docs_logs (
    id int identity(1,1) primary key,
    docid int,
    createdate datetime default getdate(),
    username nvarchar(200),
    filename nvarchar(200),
    ext nvarchar(50),
    length int,
    contenttype nvarchar(200),
    docs image,
    size float,
    guid nvarchar(50),
    uid int,
    note nvarchar(max)
);
go
create table folder_comm (
    id int identity(1,1) primary key,
    treeid int,
    uid int,
    username nvarchar(200),
    adddate datetime default getdate(),
    point int,
    comments nvarchar(max)
);
go
create table edoc_foldersecurity (
    id int identity(1,1) primary key,
    treeid int,
    roletype int,
    name nvarchar(200),
    attribute nvarchar(50),
    sectype nvarchar(50) default ''
);
go
create table users_users (
    uid int identity(1,1) primary key,
    username nvarchar(100) not null unique,
    displayname nvarchar(100),
    Department nvarchar(100),
    tel nvarchar(50),
    email nvarchar(100),
    staffcode nvarchar(50),
    roles nvarchar(500)
);
go
create table users_roles (
    id int identity(1,1) primary key,
    rolename nvarchar(100) not null unique
);
go
insert into users_roles (rolename) values ('administrators');
insert into users_roles (rolename) values ('powerusers');
insert into users_users (username, displayname, Department, roles) values ('admin', N'Administrator', '', 'administrators');
