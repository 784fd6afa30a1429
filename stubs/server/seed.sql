-- Seed data of the stand-in for the program's web services (stubs/server): run once when the
-- database file is missing. Column names follow the client's entities and the SQL fragments it
-- sends (`username`, `password`, insertTime). Dates are "yyyy-MM-dd HH:mm:ss".

CREATE TABLE userinfo (
    UserId INTEGER PRIMARY KEY,
    Username TEXT NOT NULL,
    Password TEXT NOT NULL,          -- Translation.Encode(password): SHA-512 of UTF-16LE, bytes as decimals
    TrueName TEXT, Gender TEXT, Birthday TEXT, Email TEXT, Phone TEXT, "From" TEXT,
    InvitedNum INTEGER DEFAULT 0, InviteFrom INTEGER DEFAULT 0, RemainderInvite INTEGER DEFAULT 0,
    Score INTEGER DEFAULT 0, IsDel INTEGER DEFAULT 0,
    RegisterTime TEXT, LastLoginTime TEXT
);

CREATE TABLE messageinfo (
    Mess_ID INTEGER PRIMARY KEY,
    Mess_UId INTEGER DEFAULT 0,
    Mess_Content TEXT NOT NULL,
    InsertTime TEXT NOT NULL,
    IsDel INTEGER DEFAULT 0
);

-- Year, Month, Day 0: a phrase for any day
CREATE TABLE newsdetail (
    Ndid INTEGER PRIMARY KEY,
    NewsId INTEGER DEFAULT 0,
    Year INTEGER DEFAULT 0, Month INTEGER DEFAULT 0, Day INTEGER DEFAULT 0,
    Sentence TEXT NOT NULL, Suggestion TEXT,
    FirstHour INTEGER DEFAULT 0, LastHour INTEGER DEFAULT 23,
    InsertTime TEXT
);

-- Avatars: UserId NULL = system head (integer Id); uploaded heads have UserId and Id "u<No>".
-- Files: head/<Id>.<Ext> and the thumbnails head/<Id>_50_50.<Ext>, head/<Id>_36_36.<Ext>.
CREATE TABLE head (
    No INTEGER PRIMARY KEY AUTOINCREMENT,
    Id TEXT UNIQUE,
    UserId TEXT,
    Gender TEXT NOT NULL,
    Ext TEXT NOT NULL,
    Color TEXT,                      -- placeholder colour of a system head
    IsDel INTEGER DEFAULT 0,
    InsertTime TEXT
);

-- Composed pictures (AddResult); the picture is result/<Id>.jpg and result/<Id>_watermark.jpg
CREATE TABLE result (
    Id INTEGER PRIMARY KEY,
    UserId TEXT, Gender TEXT, AgeGroup TEXT, Head TEXT, Sentence TEXT,
    InsertTime TEXT
);

-- Posts to the official site and statistics uploads, kept as sent
CREATE TABLE received (
    Id INTEGER PRIMARY KEY,
    Service TEXT, Method TEXT, Xml TEXT,
    InsertTime TEXT
);

-- user "test", password "test123"
INSERT INTO userinfo (UserId, Username, Password, TrueName, Gender, Birthday, Email, Phone, "From",
    InvitedNum, InviteFrom, RemainderInvite, Score, IsDel, RegisterTime, LastLoginTime)
VALUES (1, 'test', '1011421461441852331901911181581813221155111501061371382512112424015213126156213162145190751279410812224910122239134802552231821420512318048144114121468224178180851437951859',
    '测试用户', 'male', '1990-01-01', 'test@example.com', '', 'PC',
    0, 0, 3, 0, 0, '2012-01-01 08:00:00', '2012-01-01 08:00:00');

INSERT INTO messageinfo (Mess_UId, Mess_Content, InsertTime) VALUES
    (0, '欢迎使用小人儿说！', '2012-01-01 08:00:00'),
    (0, '小人儿说有新头像啦，快去头像里看看吧。', '2012-06-01 08:00:00');

INSERT INTO newsdetail (Sentence, Suggestion) VALUES
    ('今天心情不错', '试试这句话吧'),
    ('周末去哪儿玩', '看看今天的运气'),
    ('加油，你是最棒的', '今天的热点'),
    ('下班啦', '换句话试试'),
    ('好想睡觉', '漫画日记');

INSERT INTO head (Id, UserId, Gender, Ext, Color, InsertTime) VALUES
    ('1', NULL, 'male',   'png', '#6FA8DC', '2012-01-01 08:00:00'),
    ('2', NULL, 'male',   'png', '#3D85C6', '2012-01-01 08:00:00'),
    ('3', NULL, 'male',   'png', '#93C47D', '2012-01-01 08:00:00'),
    ('4', NULL, 'female', 'png', '#EA9999', '2012-01-01 08:00:00'),
    ('5', NULL, 'female', 'png', '#C27BA0', '2012-01-01 08:00:00'),
    ('6', NULL, 'female', 'png', '#F6B26B', '2012-01-01 08:00:00');
