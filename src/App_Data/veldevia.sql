-- VELDEVIA golf league schema and stored procedures (MariaDB); load into an empty database.
SET NAMES utf8mb4;
ALTER DATABASE CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
SET sql_mode = 'NO_ENGINE_SUBSTITUTION';

-- tables
CREATE TABLE IF NOT EXISTS member_types (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Name VARCHAR(50) NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS provinces (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Descr VARCHAR(100) NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS golfers (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  FirstName VARCHAR(100) NOT NULL DEFAULT '',
  LastName VARCHAR(100) NOT NULL DEFAULT '',
  HCP DECIMAL(5,1) NOT NULL DEFAULT 0,
  Gender CHAR(1) NOT NULL DEFAULT 'M',
  Email VARCHAR(255) NOT NULL DEFAULT '',
  Password VARCHAR(255) COLLATE utf8mb4_bin NOT NULL DEFAULT '',
  Contact VARCHAR(50) NOT NULL DEFAULT '',
  Private TINYINT(1) NOT NULL DEFAULT 0,
  Active TINYINT(1) NOT NULL DEFAULT 1,
  Propic VARCHAR(500) NOT NULL DEFAULT '',
  MemberTypeId INT NOT NULL DEFAULT 2,
  ExpDate DATE NULL,
  TwitterHandle VARCHAR(255) NOT NULL DEFAULT '',
  Instagram VARCHAR(255) NOT NULL DEFAULT '',
  YearsPlaying VARCHAR(100) NOT NULL DEFAULT '',
  FavouriteCourse VARCHAR(255) NOT NULL DEFAULT '',
  HomeCourse VARCHAR(255) NOT NULL DEFAULT '',
  GolfClub VARCHAR(255) NOT NULL DEFAULT '',
  DreamCourse VARCHAR(255) NOT NULL DEFAULT '',
  Excuse VARCHAR(500) NOT NULL DEFAULT '',
  Nemesis VARCHAR(255) NOT NULL DEFAULT '',
  FavouriteGolfer VARCHAR(255) NOT NULL DEFAULT '',
  CourseDestination VARCHAR(255) NOT NULL DEFAULT '',
  HouseHold VARCHAR(500) NOT NULL DEFAULT '',
  Quote VARCHAR(500) NOT NULL DEFAULT '',
  CreatedAt DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY ix_golfers_email (Email)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS clubs (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ClubName VARCHAR(255) NOT NULL DEFAULT '',
  ProvinceId INT NULL,
  Descr VARCHAR(2000) NOT NULL DEFAULT '',
  Email VARCHAR(255) NOT NULL DEFAULT '',
  Contact VARCHAR(50) NOT NULL DEFAULT '',
  Private TINYINT(1) NOT NULL DEFAULT 0,
  Logo VARCHAR(500) NOT NULL DEFAULT '',
  CreatedBy INT NULL,
  CreatedAt DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY ix_clubs_name (ClubName)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS club_golfers (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ClubId INT NOT NULL,
  GolferId INT NOT NULL,
  MemberTypeId INT NOT NULL DEFAULT 2,
  JoinedAt DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY ux_club_golfer (ClubId, GolferId),
  KEY ix_club_golfers_golfer (GolferId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS leagues (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Name VARCHAR(255) NOT NULL DEFAULT '',
  ClubId INT NOT NULL,
  StartDate DATE NULL,
  EndDate DATE NULL,
  MinGames INT NOT NULL DEFAULT 0,
  EntryFee DECIMAL(12,2) NOT NULL DEFAULT 0,
  Logo VARCHAR(500) NOT NULL DEFAULT '',
  Active TINYINT(1) NOT NULL DEFAULT 1,
  CreatedBy INT NULL,
  CreatedAt DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY ix_leagues_club (ClubId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS league_golfers (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  LeagueId INT NOT NULL,
  GolferId INT NOT NULL,
  JoinedAt DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY ux_league_golfer (LeagueId, GolferId),
  KEY ix_league_golfers_golfer (GolferId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS league_rounds (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  LeagueId INT NOT NULL,
  GolferId INT NOT NULL,
  CourseName VARCHAR(255) NOT NULL DEFAULT '',
  GameDate DATE NULL,
  CourseHCP DECIMAL(5,1) NOT NULL DEFAULT 0,
  HCPIndex DECIMAL(5,1) NOT NULL DEFAULT 0,
  Birdies INT NOT NULL DEFAULT 0,
  Strokes INT NOT NULL DEFAULT 0,
  Points INT NOT NULL DEFAULT 0,
  CapturedHNA TINYINT(1) NOT NULL DEFAULT 0,
  CapturedInApp TINYINT(1) NOT NULL DEFAULT 0,
  FeePaid TINYINT(1) NOT NULL DEFAULT 0,
  CapturedBy INT NULL,
  CreatedAt DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY ix_league_rounds_league (LeagueId, GolferId),
  KEY ix_league_rounds_golfer (GolferId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS scheduled_rounds (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  LeagueId INT NOT NULL,
  CourseName VARCHAR(255) NOT NULL DEFAULT '',
  GameDate DATE NULL,
  LeagueFee DECIMAL(12,2) NOT NULL DEFAULT 0,
  CreatedBy INT NULL,
  CreatedAt DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY ix_scheduled_rounds_league (LeagueId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS scheduled_slots (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ScheduledRoundId INT NOT NULL,
  FullName VARCHAR(255) NOT NULL DEFAULT '',
  KEY ix_scheduled_slots_round (ScheduledRoundId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS tournaments (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ClubId INT NOT NULL,
  Name VARCHAR(255) NOT NULL DEFAULT '',
  StartDate DATE NULL,
  EndDate DATE NULL,
  EntryFee DECIMAL(12,2) NOT NULL DEFAULT 0,
  PriceMoney DECIMAL(12,2) NOT NULL DEFAULT 0,
  Logo VARCHAR(500) NOT NULL DEFAULT '',
  CreatedBy INT NULL,
  CreatedAt DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY ix_tournaments_club (ClubId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS tournament_golfers (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  TournamentId INT NOT NULL,
  GolferId INT NOT NULL,
  JoinedAt DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY ux_tournament_golfer (TournamentId, GolferId),
  KEY ix_tournament_golfers_golfer (GolferId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE IF NOT EXISTS tournament_rounds (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  TournamentId INT NOT NULL,
  GolferId INT NOT NULL,
  CourseName VARCHAR(255) NOT NULL DEFAULT '',
  GameDate DATE NULL,
  CourseHCP DECIMAL(5,1) NOT NULL DEFAULT 0,
  HCPIndex DECIMAL(5,1) NOT NULL DEFAULT 0,
  Birdies INT NOT NULL DEFAULT 0,
  Strokes INT NOT NULL DEFAULT 0,
  Points INT NOT NULL DEFAULT 0,
  CapturedBy INT NULL,
  CreatedAt DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY ix_tournament_rounds_t (TournamentId, GolferId),
  KEY ix_tournament_rounds_golfer (GolferId)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- seed rows
INSERT IGNORE INTO member_types (Id, Name) VALUES (1, 'Captain'), (2, 'Member'), (3, 'Admin');
INSERT IGNORE INTO provinces (Id, Descr) VALUES (1, 'Gauteng'), (2, 'Western Cape'), (3, 'KwaZulu-Natal'),
  (4, 'Eastern Cape'), (5, 'Free State'), (6, 'Limpopo'), (7, 'Mpumalanga'), (8, 'North West'), (9, 'Northern Cape');
INSERT IGNORE INTO clubs (Id, ClubName, ProvinceId, Descr, Logo) VALUES (1, 'GG', 1, 'GG', ''), (2, 'Inter Club', 1, 'Inter club tournaments', '');

DELIMITER $$

-- helpers: the pages pass every value as a string
CREATE OR REPLACE FUNCTION vd_dec(s VARCHAR(1000)) RETURNS DECIMAL(16,4) DETERMINISTIC NO SQL
BEGIN
  DECLARE t VARCHAR(1000) DEFAULT REPLACE(REPLACE(TRIM(IFNULL(s, '')), ' ', ''), ',', '.');
  IF t REGEXP '^[-+]?([0-9]+([.][0-9]*)?|[.][0-9]+)$' THEN RETURN CAST(t AS DECIMAL(16,4)); END IF;
  RETURN 0;
END$$

CREATE OR REPLACE FUNCTION vd_int(s VARCHAR(1000)) RETURNS BIGINT DETERMINISTIC NO SQL
BEGIN
  DECLARE t VARCHAR(1000) DEFAULT TRIM(IFNULL(s, ''));
  IF t REGEXP '^[-+]?[0-9]{1,18}$' THEN RETURN CAST(t AS SIGNED); END IF;
  RETURN ROUND(vd_dec(t));
END$$

CREATE OR REPLACE FUNCTION vd_bool(s VARCHAR(1000)) RETURNS TINYINT(1) DETERMINISTIC NO SQL
  RETURN LOWER(TRIM(IFNULL(s, ''))) IN ('true', '1', 'yes', 'y', 'on', 't')$$

CREATE OR REPLACE FUNCTION vd_date(s VARCHAR(1000)) RETURNS DATE DETERMINISTIC NO SQL
BEGIN
  DECLARE t VARCHAR(1000) DEFAULT TRIM(IFNULL(s, ''));
  DECLARE d VARCHAR(1000);
  DECLARE r DATE DEFAULT NULL;
  IF t REGEXP '^[0-9]{4}[-/.][0-9]{1,2}[-/.][0-9]{1,2}([ T].*)?$' THEN
    SET d = REPLACE(REPLACE(SUBSTRING_INDEX(SUBSTRING_INDEX(t, ' ', 1), 'T', 1), '/', '-'), '.', '-');
    SET r = STR_TO_DATE(d, '%Y-%m-%d');
  ELSEIF t REGEXP '^[0-9]{1,2}[-/.][0-9]{1,2}[-/.][0-9]{4}( .*)?$' THEN
    SET d = REPLACE(REPLACE(SUBSTRING_INDEX(t, ' ', 1), '/', '-'), '.', '-');
    IF CAST(SUBSTRING_INDEX(d, '-', 1) AS UNSIGNED) > 12 OR t REGEXP '^[0-9]{1,2}[.]' THEN
      SET r = STR_TO_DATE(d, '%d-%m-%Y');
    ELSE
      SET r = STR_TO_DATE(d, '%m-%d-%Y');
    END IF;
  ELSE
    SET d = SUBSTRING_INDEX(REGEXP_REPLACE(REGEXP_REPLACE(t, '(?i)^(mon|tue|wed|thu|fri|sat|sun)[a-z]*,? *', ''), '[-/., ]+', ' '), ' ', 3);
    IF d REGEXP '^[0-9]{1,2} [A-Za-z]+ ([0-9]{2}){1,2}$' THEN
      SET r = STR_TO_DATE(d, '%d %M %Y');
    ELSEIF d REGEXP '^[A-Za-z]+ [0-9]{1,2} ([0-9]{2}){1,2}$' THEN
      SET r = STR_TO_DATE(d, '%M %d %Y');
    ELSEIF d REGEXP '^[0-9]{4} [A-Za-z]+ [0-9]{1,2}$' THEN
      SET r = STR_TO_DATE(d, '%Y %M %d');
    END IF;
  END IF;
  IF r IS NULL OR YEAR(r) = 0 OR MONTH(r) = 0 OR DAYOFMONTH(r) = 0 THEN RETURN NULL; END IF;
  RETURN r;
END$$

-- golfers and login
CREATE OR REPLACE PROCEDURE vd_save_golfer(IN pId VARCHAR(1000), IN pFirstName VARCHAR(1000), IN pLastName VARCHAR(1000),
  IN pHCP VARCHAR(1000), IN pGender VARCHAR(1000), IN pEmail VARCHAR(1000), IN pPassword VARCHAR(1000), IN pContact VARCHAR(1000),
  IN pPrivate VARCHAR(1000), IN pActive VARCHAR(1000), IN pPropic VARCHAR(16000), IN pMemberType VARCHAR(1000), IN pClubId VARCHAR(1000),
  IN pTournamentId VARCHAR(1000), IN pGG TINYINT, IN pTwitter VARCHAR(1000), IN pInstagram VARCHAR(1000), IN pYears VARCHAR(1000),
  IN pFavCourse VARCHAR(1000), IN pHomeCourse VARCHAR(1000), IN pGolfClub VARCHAR(1000), IN pDreamCourse VARCHAR(1000),
  IN pExcuse VARCHAR(16000), IN pNemesis VARCHAR(1000), IN pFavGolfer VARCHAR(1000), IN pDestination VARCHAR(1000), IN pHouseHold VARCHAR(16000),
  IN pQuote VARCHAR(16000))
BEGIN
  DECLARE vId INT DEFAULT vd_int(pId);
  DECLARE vEmail VARCHAR(255) DEFAULT TRIM(IFNULL(pEmail, ''));
  DECLARE vClub INT DEFAULT vd_int(pClubId);
  DECLARE vTourn INT DEFAULT vd_int(pTournamentId);
  DECLARE vGender CHAR(1) DEFAULT IF(UPPER(LEFT(TRIM(IFNULL(pGender, 'M')), 1)) = 'F', 'F', 'M');
  IF vId > 0 AND NOT EXISTS (SELECT 1 FROM golfers WHERE Id = vId) THEN SET vId = 0; END IF;
  IF vId = 0 THEN
    INSERT INTO golfers (FirstName, LastName, HCP, Gender, Email, Password, Contact, Private, Active, Propic, MemberTypeId, ExpDate,
      TwitterHandle, Instagram, YearsPlaying, FavouriteCourse, HomeCourse, GolfClub, DreamCourse, Excuse, Nemesis,
      FavouriteGolfer, CourseDestination, HouseHold, Quote)
    VALUES (TRIM(IFNULL(pFirstName, '')), TRIM(IFNULL(pLastName, '')), vd_dec(pHCP), vGender, vEmail, IFNULL(pPassword, ''),
      TRIM(IFNULL(pContact, '')), vd_bool(pPrivate), IF(TRIM(IFNULL(pActive, '')) = '', 1, vd_bool(pActive)), IFNULL(pPropic, ''),
      IF(TRIM(IFNULL(pMemberType, '')) = '1', 1, 2), DATE_ADD(CURDATE(), INTERVAL 1 YEAR),
      IFNULL(pTwitter, ''), IFNULL(pInstagram, ''), IFNULL(pYears, ''), IFNULL(pFavCourse, ''), IFNULL(pHomeCourse, ''),
      IFNULL(pGolfClub, ''), IFNULL(pDreamCourse, ''), IFNULL(pExcuse, ''), IFNULL(pNemesis, ''), IFNULL(pFavGolfer, ''),
      IFNULL(pDestination, ''), IFNULL(pHouseHold, ''), IFNULL(pQuote, ''));
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE golfers SET FirstName = TRIM(IFNULL(pFirstName, '')), LastName = TRIM(IFNULL(pLastName, '')),
      HCP = vd_dec(pHCP), Gender = vGender, Email = IF(vEmail = '', Email, vEmail),
      Password = IF(IFNULL(pPassword, '') = '', Password, pPassword), Contact = TRIM(IFNULL(pContact, '')),
      Private = vd_bool(pPrivate), Active = IF(TRIM(IFNULL(pActive, '')) = '', Active, vd_bool(pActive)),
      Propic = IF(IFNULL(pPropic, '') = '', Propic, pPropic),
      TwitterHandle = IF(pGG, IFNULL(pTwitter, ''), TwitterHandle), Instagram = IF(pGG, IFNULL(pInstagram, ''), Instagram),
      YearsPlaying = IF(pGG, IFNULL(pYears, ''), YearsPlaying), FavouriteCourse = IF(pGG, IFNULL(pFavCourse, ''), FavouriteCourse),
      HomeCourse = IF(pGG, IFNULL(pHomeCourse, ''), HomeCourse), GolfClub = IF(pGG, IFNULL(pGolfClub, ''), GolfClub),
      DreamCourse = IF(pGG, IFNULL(pDreamCourse, ''), DreamCourse), Excuse = IF(pGG, IFNULL(pExcuse, ''), Excuse),
      Nemesis = IF(pGG, IFNULL(pNemesis, ''), Nemesis), FavouriteGolfer = IF(pGG, IFNULL(pFavGolfer, ''), FavouriteGolfer),
      CourseDestination = IF(pGG, IFNULL(pDestination, ''), CourseDestination), HouseHold = IF(pGG, IFNULL(pHouseHold, ''), HouseHold),
      Quote = IF(pGG, IFNULL(pQuote, ''), Quote)
    WHERE Id = vId;
  END IF;
  IF vClub > 0 AND EXISTS (SELECT 1 FROM clubs WHERE Id = vClub) THEN
    INSERT INTO club_golfers (ClubId, GolferId, MemberTypeId) VALUES (vClub, vId, 2) ON DUPLICATE KEY UPDATE ClubId = ClubId;
  END IF;
  IF vTourn > 0 AND EXISTS (SELECT 1 FROM tournaments WHERE Id = vTourn) THEN
    INSERT INTO tournament_golfers (TournamentId, GolferId) VALUES (vTourn, vId) ON DUPLICATE KEY UPDATE TournamentId = TournamentId;
  END IF;
  SELECT vId AS Id;
END$$

CREATE OR REPLACE PROCEDURE SP_InsertUpdate_Golfer(IN pId VARCHAR(1000), IN pFirstName VARCHAR(1000), IN pLastName VARCHAR(1000),
  IN pHCP VARCHAR(1000), IN pGender VARCHAR(1000), IN pEmail VARCHAR(1000), IN pPassword VARCHAR(1000), IN pContact VARCHAR(1000),
  IN pPrivate VARCHAR(1000), IN pActive VARCHAR(1000), IN pPropic VARCHAR(16000), IN pMemberType VARCHAR(1000), IN pClubId VARCHAR(1000),
  IN pTournamentId VARCHAR(1000))
  CALL vd_save_golfer(pId, pFirstName, pLastName, pHCP, pGender, pEmail, pPassword, pContact, pPrivate, pActive, pPropic,
    pMemberType, pClubId, pTournamentId, 0, '', '', '', '', '', '', '', '', '', '', '', '', '')$$

CREATE OR REPLACE PROCEDURE SP_InsertUpdate_GG_Golfer(IN pId VARCHAR(1000), IN pFirstName VARCHAR(1000), IN pLastName VARCHAR(1000),
  IN pHCP VARCHAR(1000), IN pGender VARCHAR(1000), IN pEmail VARCHAR(1000), IN pPassword VARCHAR(1000), IN pContact VARCHAR(1000),
  IN pPrivate VARCHAR(1000), IN pActive VARCHAR(1000), IN pPropic VARCHAR(16000), IN pMemberType VARCHAR(1000), IN pClubId VARCHAR(1000),
  IN pTwitter VARCHAR(1000), IN pInstagram VARCHAR(1000), IN pYears VARCHAR(1000), IN pFavCourse VARCHAR(1000),
  IN pHomeCourse VARCHAR(1000), IN pGolfClub VARCHAR(1000), IN pDreamCourse VARCHAR(1000), IN pExcuse VARCHAR(16000), IN pNemesis VARCHAR(1000),
  IN pFavGolfer VARCHAR(1000), IN pDestination VARCHAR(1000), IN pHouseHold VARCHAR(16000), IN pQuote VARCHAR(16000))
  CALL vd_save_golfer(pId, pFirstName, pLastName, pHCP, pGender, pEmail, pPassword, pContact, pPrivate, pActive, pPropic,
    pMemberType, pClubId, '0', 1, pTwitter, pInstagram, pYears, pFavCourse, pHomeCourse, pGolfClub, pDreamCourse, pExcuse,
    pNemesis, pFavGolfer, pDestination, pHouseHold, pQuote)$$

CREATE OR REPLACE PROCEDURE Sp_Login(IN pEmail VARCHAR(1000), IN pPassword VARCHAR(1000))
  SELECT g.Id, g.FirstName, g.LastName, g.Gender, g.Email, g.Contact, DATE_FORMAT(g.ExpDate, '%Y-%m-%d') AS ExpDate,
    IFNULL(g.Propic, '') AS ProPic, IFNULL(m.Name, 'Member') AS MemberTypeName, g.MemberTypeId
  FROM golfers g LEFT JOIN member_types m ON m.Id = g.MemberTypeId
  WHERE g.Email = TRIM(IFNULL(pEmail, '')) AND g.Email <> '' AND g.Password = BINARY IFNULL(pPassword, '')
  ORDER BY g.Id LIMIT 1$$

CREATE OR REPLACE PROCEDURE Sp_CheckEmail(IN pEmail VARCHAR(1000))
  SELECT Id, FirstName, LastName, HCP, Email, Contact, Password AS pwd, Gender, Private, IFNULL(Propic, '') AS Propic
  FROM golfers WHERE Email = TRIM(IFNULL(pEmail, '')) AND Email <> '' ORDER BY Id LIMIT 1$$

CREATE OR REPLACE PROCEDURE sp_GetUserDetails(IN pEmail VARCHAR(1000))
  SELECT Id, FirstName, LastName, Gender, Email, Contact, DATE_FORMAT(ExpDate, '%Y-%m-%d') AS ExpDate, IFNULL(Propic, '') AS ProPic
  FROM golfers WHERE Email = TRIM(IFNULL(pEmail, '')) AND Email <> '' ORDER BY Id LIMIT 1$$

CREATE OR REPLACE PROCEDURE Sp_GetUserId(IN pEmail VARCHAR(1000))
  SELECT Id FROM golfers WHERE Email = TRIM(IFNULL(pEmail, '')) AND Email <> '' ORDER BY Id LIMIT 1$$

CREATE OR REPLACE PROCEDURE Sp_ResetPassword(IN pEmail VARCHAR(1000), IN pPassword VARCHAR(1000))
  UPDATE golfers SET Password = IFNULL(pPassword, '') WHERE Email = TRIM(IFNULL(pEmail, '')) AND Email <> ''$$

CREATE OR REPLACE PROCEDURE Sp_Select_GolferById(IN pId VARCHAR(1000))
  SELECT IFNULL(c.ClubName, '') AS ClubName, g.FirstName, g.LastName, g.HCP, g.Email, g.Contact, g.Password AS pwd,
    IFNULL(c.Id, 0) AS ClubId, g.TwitterHandle, g.Instagram, g.YearsPlaying, g.FavouriteCourse, g.HomeCourse, g.GolfClub,
    g.DreamCourse, g.Excuse, g.Nemesis, g.FavouriteGolfer, g.CourseDestination,
    g.HouseHold, g.Quote, g.Gender, g.Private, IFNULL(g.Propic, '') AS Propic, g.Id
  FROM golfers g
  LEFT JOIN club_golfers cg ON cg.Id = (SELECT MIN(x.Id) FROM club_golfers x WHERE x.GolferId = g.Id)
  LEFT JOIN clubs c ON c.Id = cg.ClubId
  WHERE g.Id = vd_int(pId)$$

CREATE OR REPLACE PROCEDURE Sp_Select_GolferName_ByName(IN pUserId VARCHAR(1000))
  SELECT TRIM(CONCAT(FirstName, ' ', LastName)) AS FullName FROM golfers WHERE Id = vd_int(pUserId)$$

-- clubs
CREATE OR REPLACE PROCEDURE Sp_Select_Province()
  SELECT Id, Descr FROM provinces ORDER BY Descr$$

CREATE OR REPLACE PROCEDURE Sp_Select_ClubName(IN pClubId VARCHAR(1000))
  SELECT ClubName FROM clubs WHERE Id = vd_int(pClubId)$$

CREATE OR REPLACE PROCEDURE Sp_Select_ClubInformation(IN pClubId VARCHAR(1000))
  SELECT Id, ClubName, IFNULL(ProvinceId, '') AS Province, Email, Contact, Private, Descr, IFNULL(Logo, '') AS Logo
  FROM clubs WHERE Id = vd_int(pClubId)$$

CREATE OR REPLACE PROCEDURE SP_InsertUpdate_Club(IN pId VARCHAR(1000), IN pClubName VARCHAR(1000), IN pProvince VARCHAR(1000),
  IN pDescr VARCHAR(16000), IN pEmail VARCHAR(1000), IN pContact VARCHAR(1000), IN pPrivate VARCHAR(1000), IN pLogo VARCHAR(16000), IN pUserId VARCHAR(1000))
BEGIN
  DECLARE vId INT DEFAULT vd_int(pId);
  DECLARE vProv INT DEFAULT NULLIF(vd_int(pProvince), 0);
  IF vId > 0 AND EXISTS (SELECT 1 FROM clubs WHERE Id = vId) THEN
    UPDATE clubs SET ClubName = TRIM(IFNULL(pClubName, '')), ProvinceId = vProv, Descr = IFNULL(pDescr, ''),
      Email = TRIM(IFNULL(pEmail, '')), Contact = TRIM(IFNULL(pContact, '')), Private = vd_bool(pPrivate),
      Logo = IF(IFNULL(pLogo, '') = '', Logo, pLogo)
    WHERE Id = vId;
  ELSE
    INSERT INTO clubs (ClubName, ProvinceId, Descr, Email, Contact, Private, Logo, CreatedBy)
    VALUES (TRIM(IFNULL(pClubName, '')), vProv, IFNULL(pDescr, ''), TRIM(IFNULL(pEmail, '')), TRIM(IFNULL(pContact, '')),
      vd_bool(pPrivate), IFNULL(pLogo, ''), NULLIF(vd_int(pUserId), 0));
    SET vId = LAST_INSERT_ID();
  END IF;
  SELECT vId AS Id;
END$$

CREATE OR REPLACE PROCEDURE Link_UserToClub(IN pUserId VARCHAR(1000), IN pClubName VARCHAR(1000))
BEGIN
  DECLARE vUser INT DEFAULT vd_int(pUserId);
  DECLARE vClub INT DEFAULT NULL;
  SELECT Id INTO vClub FROM clubs WHERE ClubName = TRIM(IFNULL(pClubName, ''))
    ORDER BY (CreatedBy <=> vUser) DESC, Id DESC LIMIT 1;
  IF vClub IS NOT NULL AND EXISTS (SELECT 1 FROM golfers WHERE Id = vUser) THEN
    INSERT INTO club_golfers (ClubId, GolferId, MemberTypeId) VALUES (vClub, vUser, 1) ON DUPLICATE KEY UPDATE MemberTypeId = 1;
    UPDATE golfers SET MemberTypeId = 1 WHERE Id = vUser AND MemberTypeId <> 3;
    UPDATE clubs SET CreatedBy = vUser WHERE Id = vClub AND CreatedBy IS NULL;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE Sp_Select_GolferClubs(IN pUserId VARCHAR(1000))
  SELECT c.Id, c.ClubName, COUNT(*) OVER () AS No, t.Name AS MemberType
  FROM club_golfers cg JOIN clubs c ON c.Id = cg.ClubId LEFT JOIN member_types t ON t.Id = cg.MemberTypeId
  WHERE cg.GolferId = vd_int(pUserId) ORDER BY cg.Id$$

CREATE OR REPLACE PROCEDURE Sp_Select_ClubMembers(IN pClubId VARCHAR(1000))
  SELECT IFNULL(g.Propic, '') AS Propic, TRIM(CONCAT(g.FirstName, ' ', g.LastName)) AS FullName, g.Email, g.Contact, g.HCP,
    g.Gender, IFNULL(t.Name, 'Member') AS MemberType, g.Active,
    DATE_FORMAT(COALESCE(g.ExpDate, DATE_ADD(DATE(g.CreatedAt), INTERVAL 1 YEAR), CURDATE()), '%Y-%m-%d') AS ExpDate, g.Id
  FROM club_golfers cg JOIN golfers g ON g.Id = cg.GolferId LEFT JOIN member_types t ON t.Id = cg.MemberTypeId
  WHERE cg.ClubId = vd_int(pClubId) ORDER BY cg.MemberTypeId, g.FirstName, g.LastName$$

-- leagues
CREATE OR REPLACE PROCEDURE Sp_Select_GolferLeagues(IN pUserId VARCHAR(1000))
  SELECT l.Id, l.Name, COUNT(*) OVER () AS No, l.ClubId FROM leagues l
  WHERE l.ClubId IN (SELECT ClubId FROM club_golfers WHERE GolferId = vd_int(pUserId))
     OR l.Id IN (SELECT LeagueId FROM league_golfers WHERE GolferId = vd_int(pUserId)) OR l.CreatedBy = vd_int(pUserId)
  ORDER BY l.Name, l.Id$$

CREATE OR REPLACE PROCEDURE Sp_Select_Golfer_Leagues(IN pUserId VARCHAR(1000))
  CALL Sp_Select_GolferLeagues(pUserId)$$

CREATE OR REPLACE PROCEDURE Sp_Select_MyLeague(IN pUserId VARCHAR(1000))
  SELECT l.Id, l.Name, 'League' AS Type FROM leagues l
  WHERE l.ClubId IN (SELECT ClubId FROM club_golfers WHERE GolferId = vd_int(pUserId))
     OR l.Id IN (SELECT LeagueId FROM league_golfers WHERE GolferId = vd_int(pUserId)) OR l.CreatedBy = vd_int(pUserId)
  ORDER BY l.Name, l.Id$$

CREATE OR REPLACE PROCEDURE Sp_Select_MyLeagueRounds(IN pUserId VARCHAR(1000))
  SELECT r.Id, r.LeagueId AS LId, r.CourseName, COALESCE(r.GameDate, DATE(r.CreatedAt)) AS GameDate2,
    DATE_FORMAT(r.GameDate, '%Y-%m-%d') AS GameDate, l.Name
  FROM league_rounds r JOIN leagues l ON l.Id = r.LeagueId
  WHERE r.GolferId = vd_int(pUserId) ORDER BY r.GameDate DESC, r.Id DESC$$

CREATE OR REPLACE PROCEDURE Sp_Select_ActiveLeagues()
  SELECT l.Id, IFNULL(l.Logo, '') AS Logo, l.Name, IFNULL(c.ClubName, '') AS ClubName,
    (SELECT COUNT(*) FROM league_golfers lg WHERE lg.LeagueId = l.Id) AS Count
  FROM leagues l LEFT JOIN clubs c ON c.Id = l.ClubId
  WHERE l.Active = 1 ORDER BY l.StartDate DESC, l.Id DESC$$

CREATE OR REPLACE PROCEDURE Sp_Select_LeagueInformation(IN pId VARCHAR(1000), IN pType VARCHAR(1000))
  SELECT Id, Name, IFNULL(Logo, '') AS Logo FROM leagues WHERE Id = vd_int(pId)$$

CREATE OR REPLACE PROCEDURE Sp_Select_Leaderboard(IN pId VARCHAR(1000), IN pType VARCHAR(1000))
  SELECT TRIM(CONCAT(g.FirstName, ' ', g.LastName)) AS FullName, COUNT(*) AS Played, CAST(SUM(r.Points) AS SIGNED) AS Points,
    ROUND(AVG(r.Points), 1) AS avg, CAST(SUM(r.Birdies) AS SIGNED) AS Birdies, g.Id
  FROM league_rounds r JOIN golfers g ON g.Id = r.GolferId
  WHERE r.LeagueId = vd_int(pId) GROUP BY g.Id, g.FirstName, g.LastName
  ORDER BY Points DESC, FullName$$

CREATE OR REPLACE PROCEDURE SP_GetLeagueInfo(IN pLeagueId VARCHAR(1000))
  SELECT Id, Name, IFNULL(Logo, '') AS Logo FROM leagues WHERE Id = vd_int(pLeagueId)$$

CREATE OR REPLACE PROCEDURE Sp_SelectLeagueName(IN pLeagueId VARCHAR(1000))
  SELECT Name FROM leagues WHERE Id = vd_int(pLeagueId)$$

CREATE OR REPLACE PROCEDURE Sp_Select_LeagueById(IN pLeagueId VARCHAR(1000))
  SELECT Id, Name, ClubId, DATE_FORMAT(StartDate, '%Y-%m-%d') AS StartDate, DATE_FORMAT(EndDate, '%Y-%m-%d') AS EndDate,
    MinGames, EntryFee, IFNULL(Logo, '') AS Logo
  FROM leagues WHERE Id = vd_int(pLeagueId)$$

CREATE OR REPLACE PROCEDURE Sp_InsertUpdate_League(IN pId VARCHAR(1000), IN pName VARCHAR(1000), IN pClubId VARCHAR(1000),
  IN pStartDate VARCHAR(1000), IN pEndDate VARCHAR(1000), IN pMinGames VARCHAR(1000), IN pEntryFee VARCHAR(1000), IN pLogo VARCHAR(16000),
  IN pUserId VARCHAR(1000))
BEGIN
  DECLARE vId INT DEFAULT vd_int(pId);
  DECLARE vName VARCHAR(255) DEFAULT TRIM(IFNULL(pName, ''));
  DECLARE vClub INT DEFAULT vd_int(pClubId);
  DECLARE vStart DATE DEFAULT vd_date(pStartDate);
  DECLARE vEnd DATE DEFAULT vd_date(pEndDate);
  IF vName = '' THEN
    SELECT '0' AS Success, 'Please enter the league name.' AS msg;
  ELSEIF NOT EXISTS (SELECT 1 FROM clubs WHERE Id = vClub) THEN
    SELECT '0' AS Success, 'Please select the club of the league.' AS msg;
  ELSEIF (TRIM(IFNULL(pStartDate, '')) <> '' AND vStart IS NULL) OR (TRIM(IFNULL(pEndDate, '')) <> '' AND vEnd IS NULL) THEN
    SELECT '0' AS Success, 'Please enter valid start and end dates.' AS msg;
  ELSEIF vEnd < vStart THEN
    SELECT '0' AS Success, 'The end date cannot be before the start date.' AS msg;
  ELSEIF EXISTS (SELECT 1 FROM leagues WHERE ClubId = vClub AND Name = vName AND Id <> vId) THEN
    SELECT '0' AS Success, CONCAT('A league named ', vName, ' already exists for this club.') AS msg;
  ELSEIF vId > 0 AND EXISTS (SELECT 1 FROM leagues WHERE Id = vId) THEN
    UPDATE leagues SET Name = vName, ClubId = vClub, StartDate = vStart, EndDate = vEnd, MinGames = vd_int(pMinGames),
      EntryFee = vd_dec(pEntryFee), Logo = IF(IFNULL(pLogo, '') = '', Logo, pLogo)
    WHERE Id = vId;
    SELECT '1' AS Success, 'League updated successfully!' AS msg, vId AS Id;
  ELSE
    INSERT INTO leagues (Name, ClubId, StartDate, EndDate, MinGames, EntryFee, Logo, CreatedBy)
    VALUES (vName, vClub, vStart, vEnd, vd_int(pMinGames), vd_dec(pEntryFee), IFNULL(pLogo, ''), NULLIF(vd_int(pUserId), 0));
    SELECT '1' AS Success, 'League saved successfully!' AS msg, LAST_INSERT_ID() AS Id;
  END IF;
END$$

CREATE OR REPLACE PROCEDURE Sp_Select_LeagueGolfers(IN pLeagueId VARCHAR(1000))
  SELECT g.Id, TRIM(CONCAT(g.FirstName, ' ', g.LastName)) AS Name FROM golfers g
  WHERE g.Id IN (SELECT cg.GolferId FROM club_golfers cg JOIN leagues l ON l.ClubId = cg.ClubId WHERE l.Id = vd_int(pLeagueId))
     OR g.Id IN (SELECT GolferId FROM league_golfers WHERE LeagueId = vd_int(pLeagueId))
  ORDER BY Name, g.Id$$

-- league rounds (games)
CREATE OR REPLACE PROCEDURE Sp_Select_LeagueRoundById(IN pRoundId VARCHAR(1000))
  SELECT r.Id, l.Name, r.LeagueId, r.GolferId, r.CourseName, DATE_FORMAT(r.GameDate, '%Y-%m-%d') AS GameDate, r.CourseHCP,
    r.HCPIndex, r.Birdies, r.Strokes, r.Points, r.CapturedHNA, r.CapturedInApp, r.FeePaid
  FROM league_rounds r LEFT JOIN leagues l ON l.Id = r.LeagueId WHERE r.Id = vd_int(pRoundId)$$

CREATE OR REPLACE PROCEDURE Sp_Select_GolferLeague_Rounds(IN pGolferId VARCHAR(1000), IN pLeagueId VARCHAR(1000))
  SELECT CourseName, DATE_FORMAT(GameDate, '%Y-%m-%d') AS GameDate, CourseHCP, HCPIndex, Birdies, Strokes, Points, Id
  FROM league_rounds WHERE GolferId = vd_int(pGolferId) AND LeagueId = vd_int(pLeagueId)
  ORDER BY GameDate, Id$$

CREATE OR REPLACE PROCEDURE Sp_Delete_Round(IN pRoundId VARCHAR(1000))
  DELETE FROM league_rounds WHERE Id = vd_int(pRoundId)$$

CREATE OR REPLACE PROCEDURE SP_InsertUpdate_LeagueGames(IN pId VARCHAR(1000), IN pLeagueId VARCHAR(1000), IN pGolferId VARCHAR(1000),
  IN pCourseName VARCHAR(1000), IN pGameDate VARCHAR(1000), IN pCourseHCP VARCHAR(1000), IN pHCPIndex VARCHAR(1000),
  IN pBirdies VARCHAR(1000), IN pStrokes VARCHAR(1000), IN pPoints VARCHAR(1000), IN pHNA VARCHAR(1000), IN pInApp VARCHAR(1000),
  IN pFeePaid VARCHAR(1000), IN pUserId VARCHAR(1000))
BEGIN
  DECLARE vId INT DEFAULT vd_int(pId);
  DECLARE vLeague INT DEFAULT vd_int(pLeagueId);
  DECLARE vGolfer INT DEFAULT vd_int(pGolferId);
  IF vGolfer <= 0 THEN SET vGolfer = vd_int(pUserId); END IF;
  IF vId > 0 AND EXISTS (SELECT 1 FROM league_rounds WHERE Id = vId) THEN
    UPDATE league_rounds SET LeagueId = IF(vLeague > 0, vLeague, LeagueId), CourseName = TRIM(IFNULL(pCourseName, '')),
      GameDate = vd_date(pGameDate), CourseHCP = vd_dec(pCourseHCP), HCPIndex = vd_dec(pHCPIndex), Birdies = vd_int(pBirdies),
      Strokes = vd_int(pStrokes), Points = vd_int(pPoints), CapturedHNA = vd_bool(pHNA), CapturedInApp = vd_bool(pInApp),
      FeePaid = vd_bool(pFeePaid)
    WHERE Id = vId;
    SELECT LeagueId, GolferId INTO vLeague, vGolfer FROM league_rounds WHERE Id = vId;
  ELSEIF EXISTS (SELECT 1 FROM leagues WHERE Id = vLeague) AND EXISTS (SELECT 1 FROM golfers WHERE Id = vGolfer) THEN
    INSERT INTO league_rounds (LeagueId, GolferId, CourseName, GameDate, CourseHCP, HCPIndex, Birdies, Strokes, Points,
      CapturedHNA, CapturedInApp, FeePaid, CapturedBy)
    VALUES (vLeague, vGolfer, TRIM(IFNULL(pCourseName, '')), vd_date(pGameDate), vd_dec(pCourseHCP), vd_dec(pHCPIndex),
      vd_int(pBirdies), vd_int(pStrokes), vd_int(pPoints), vd_bool(pHNA), vd_bool(pInApp), vd_bool(pFeePaid),
      NULLIF(vd_int(pUserId), 0));
    SET vId = LAST_INSERT_ID();
  ELSE
    SET vId = 0;
  END IF;
  IF vId > 0 THEN
    INSERT INTO league_golfers (LeagueId, GolferId) VALUES (vLeague, vGolfer) ON DUPLICATE KEY UPDATE LeagueId = LeagueId;
  END IF;
  SELECT vId AS Id;
END$$

-- scheduled rounds and their slot lists
CREATE OR REPLACE PROCEDURE Sp_Select_Leagues(IN pUserId VARCHAR(1000), IN pLeagueId VARCHAR(1000))
  SELECT s.Id, s.CourseName, DATE_FORMAT(s.GameDate, '%Y-%m-%d') AS GameDate, s.LeagueFee, s.LeagueId, l.Name
  FROM scheduled_rounds s JOIN leagues l ON l.Id = s.LeagueId
  WHERE (vd_int(pLeagueId) > 0 AND s.LeagueId = vd_int(pLeagueId))
     OR (vd_int(pLeagueId) <= 0 AND (l.ClubId IN (SELECT ClubId FROM club_golfers WHERE GolferId = vd_int(pUserId))
         OR l.Id IN (SELECT LeagueId FROM league_golfers WHERE GolferId = vd_int(pUserId)) OR l.CreatedBy = vd_int(pUserId)))
  ORDER BY s.GameDate, s.Id$$

CREATE OR REPLACE PROCEDURE Sp_Select_ScheduleRound(IN pId VARCHAR(1000))
  SELECT s.Id, s.CourseName, DATE_FORMAT(s.GameDate, '%Y-%m-%d') AS GameDate, s.LeagueFee, IFNULL(l.Logo, '') AS Logo,
    s.LeagueId, IFNULL(l.Name, '') AS Name
  FROM scheduled_rounds s LEFT JOIN leagues l ON l.Id = s.LeagueId WHERE s.Id = vd_int(pId)$$

CREATE OR REPLACE PROCEDURE Sp_InsertUpdate_ScheduledRound(IN pId VARCHAR(1000), IN pLeagueId VARCHAR(1000), IN pCourseName VARCHAR(1000),
  IN pGameDate VARCHAR(1000), IN pFee VARCHAR(1000), IN pUserId VARCHAR(1000))
BEGIN
  DECLARE vId INT DEFAULT vd_int(pId);
  DECLARE vLeague INT DEFAULT vd_int(pLeagueId);
  IF vId > 0 AND EXISTS (SELECT 1 FROM scheduled_rounds WHERE Id = vId) THEN
    UPDATE scheduled_rounds SET LeagueId = IF(vLeague > 0, vLeague, LeagueId), CourseName = TRIM(IFNULL(pCourseName, '')),
      GameDate = vd_date(pGameDate), LeagueFee = vd_dec(pFee)
    WHERE Id = vId;
  ELSEIF EXISTS (SELECT 1 FROM leagues WHERE Id = vLeague) THEN
    INSERT INTO scheduled_rounds (LeagueId, CourseName, GameDate, LeagueFee, CreatedBy)
    VALUES (vLeague, TRIM(IFNULL(pCourseName, '')), vd_date(pGameDate), vd_dec(pFee), NULLIF(vd_int(pUserId), 0));
    SET vId = LAST_INSERT_ID();
  ELSE
    SET vId = 0;
  END IF;
  SELECT vId AS Id;
END$$

CREATE OR REPLACE PROCEDURE Sp_Select_RoundList(IN pId VARCHAR(1000))
BEGIN
  DECLARE vRound INT DEFAULT vd_int(pId);
  DECLARE vOpen INT DEFAULT NULL;
  IF EXISTS (SELECT 1 FROM scheduled_rounds WHERE Id = vRound) THEN
    SELECT MIN(Id) INTO vOpen FROM scheduled_slots WHERE ScheduledRoundId = vRound AND FullName = '';
    IF vOpen IS NULL THEN
      INSERT INTO scheduled_slots (ScheduledRoundId, FullName) VALUES (vRound, '');
    ELSE
      DELETE FROM scheduled_slots WHERE ScheduledRoundId = vRound AND FullName = '' AND Id <> vOpen;
    END IF;
  END IF;
  SELECT Id, FullName FROM scheduled_slots WHERE ScheduledRoundId = vRound ORDER BY FullName = '', Id;
END$$

CREATE OR REPLACE PROCEDURE Sp_InsertScheduledList(IN pName VARCHAR(1000), IN pSlotId VARCHAR(1000))
BEGIN
  IF TRIM(IFNULL(pName, '')) = '' THEN
    DELETE FROM scheduled_slots WHERE Id = vd_int(pSlotId);
  ELSE
    UPDATE scheduled_slots SET FullName = TRIM(pName) WHERE Id = vd_int(pSlotId);
  END IF;
END$$

-- tournaments
CREATE OR REPLACE PROCEDURE Sp_getTournamentName(IN pTournamentId VARCHAR(1000))
  SELECT Name FROM tournaments WHERE Id = vd_int(pTournamentId)$$

CREATE OR REPLACE PROCEDURE Sp_Select_ClubTournaments(IN pUserId VARCHAR(1000))
  SELECT t.Id, t.Name, t.ClubId, IFNULL(c.ClubName, '') AS ClubName FROM tournaments t LEFT JOIN clubs c ON c.Id = t.ClubId
  WHERE t.ClubId IN (SELECT ClubId FROM club_golfers WHERE GolferId = vd_int(pUserId))
     OR t.Id IN (SELECT TournamentId FROM tournament_golfers WHERE GolferId = vd_int(pUserId)) OR t.CreatedBy = vd_int(pUserId)
  ORDER BY t.StartDate DESC, t.Id DESC$$

CREATE OR REPLACE PROCEDURE Sp_Select_TournamentById(IN pTournamentId VARCHAR(1000))
  SELECT t.Id, t.Name, IFNULL(c.ClubName, '') AS ClubName, t.ClubId, DATE_FORMAT(t.StartDate, '%Y-%m-%d') AS StartDate,
    DATE_FORMAT(t.EndDate, '%Y-%m-%d') AS EndDate, t.EntryFee, t.PriceMoney, IFNULL(t.Logo, '') AS Logo
  FROM tournaments t LEFT JOIN clubs c ON c.Id = t.ClubId WHERE t.Id = vd_int(pTournamentId)$$

CREATE OR REPLACE PROCEDURE Sp_InsertUpdate_Tourny(IN pId VARCHAR(1000), IN pClubId VARCHAR(1000), IN pName VARCHAR(1000),
  IN pStartDate VARCHAR(1000), IN pEndDate VARCHAR(1000), IN pEntryFee VARCHAR(1000), IN pPriceMoney VARCHAR(1000), IN pLogo VARCHAR(16000),
  IN pUserId VARCHAR(1000))
BEGIN
  DECLARE vId INT DEFAULT vd_int(pId);
  DECLARE vClub INT DEFAULT vd_int(pClubId);
  IF NOT EXISTS (SELECT 1 FROM clubs WHERE Id = vClub) THEN
    SET vClub = COALESCE((SELECT ClubId FROM club_golfers WHERE GolferId = vd_int(pUserId) ORDER BY Id LIMIT 1), 2);
  END IF;
  IF vId > 0 AND EXISTS (SELECT 1 FROM tournaments WHERE Id = vId) THEN
    UPDATE tournaments SET ClubId = IF(vd_int(pClubId) > 0, vClub, ClubId), Name = TRIM(IFNULL(pName, '')),
      StartDate = vd_date(pStartDate), EndDate = vd_date(pEndDate), EntryFee = vd_dec(pEntryFee),
      PriceMoney = vd_dec(pPriceMoney), Logo = IF(IFNULL(pLogo, '') = '', Logo, pLogo)
    WHERE Id = vId;
  ELSE
    INSERT INTO tournaments (ClubId, Name, StartDate, EndDate, EntryFee, PriceMoney, Logo, CreatedBy)
    VALUES (vClub, TRIM(IFNULL(pName, '')), vd_date(pStartDate), vd_date(pEndDate), vd_dec(pEntryFee), vd_dec(pPriceMoney),
      IFNULL(pLogo, ''), NULLIF(vd_int(pUserId), 0));
    SET vId = LAST_INSERT_ID();
  END IF;
  SELECT vId AS Id;
END$$

CREATE OR REPLACE PROCEDURE Sp_Select_TournamentMembers(IN pTournamentId VARCHAR(1000))
  SELECT g.Id, IFNULL(g.Propic, '') AS Propic, TRIM(CONCAT(g.FirstName, ' ', g.LastName)) AS FullName, g.Email, g.Contact,
    g.HCP, g.Gender
  FROM tournament_golfers tg JOIN golfers g ON g.Id = tg.GolferId
  WHERE tg.TournamentId = vd_int(pTournamentId) ORDER BY FullName, g.Id$$

CREATE OR REPLACE PROCEDURE Sp_CheckTournamentEmail(IN pEmail VARCHAR(1000))
  SELECT g.Id, g.Email, tg.TournamentId FROM golfers g JOIN tournament_golfers tg ON tg.GolferId = g.Id
  WHERE g.Email = TRIM(IFNULL(pEmail, '')) AND g.Email <> '' LIMIT 1$$

CREATE OR REPLACE PROCEDURE Sp_Select_TGolfers(IN pTournamentId VARCHAR(1000))
  SELECT g.Id, TRIM(CONCAT(g.FirstName, ' ', g.LastName)) AS Golfer FROM golfers g
  WHERE g.Id IN (SELECT GolferId FROM tournament_golfers WHERE TournamentId = vd_int(pTournamentId))
     OR g.Id IN (SELECT cg.GolferId FROM club_golfers cg JOIN tournaments t ON t.ClubId = cg.ClubId WHERE t.Id = vd_int(pTournamentId))
  ORDER BY Golfer, g.Id$$

CREATE OR REPLACE PROCEDURE Sp_SelectMyTournament_Rounds(IN pUserId VARCHAR(1000), IN pTournamentId VARCHAR(1000), IN pRoundId VARCHAR(1000))
  SELECT r.Id, r.CourseName, DATE_FORMAT(r.GameDate, '%Y-%m-%d') AS GameDate, r.CourseHCP, r.HCPIndex, r.Birdies, r.Strokes,
    r.Points, r.TournamentId, r.GolferId
  FROM tournament_rounds r
  WHERE (vd_int(pRoundId) > 0 AND r.Id = vd_int(pRoundId))
     OR (vd_int(pRoundId) <= 0 AND r.GolferId = vd_int(pUserId) AND r.TournamentId = vd_int(pTournamentId))
  ORDER BY r.GameDate, r.Id$$

CREATE OR REPLACE PROCEDURE Sp_InsertUpdate_TournyRound(IN pId VARCHAR(1000), IN pTournamentId VARCHAR(1000), IN pGolferId VARCHAR(1000),
  IN pCourseName VARCHAR(1000), IN pGameDate VARCHAR(1000), IN pCourseHCP VARCHAR(1000), IN pHCPIndex VARCHAR(1000),
  IN pBirdies VARCHAR(1000), IN pStrokes VARCHAR(1000), IN pPoints VARCHAR(1000), IN pUserId VARCHAR(1000))
BEGIN
  DECLARE vId INT DEFAULT vd_int(pId);
  DECLARE vTourn INT DEFAULT vd_int(pTournamentId);
  DECLARE vGolfer INT DEFAULT vd_int(pGolferId);
  IF vGolfer <= 0 THEN SET vGolfer = vd_int(pUserId); END IF;
  IF vId > 0 AND EXISTS (SELECT 1 FROM tournament_rounds WHERE Id = vId) THEN
    UPDATE tournament_rounds SET TournamentId = IF(vTourn > 0, vTourn, TournamentId), CourseName = TRIM(IFNULL(pCourseName, '')),
      GameDate = vd_date(pGameDate), CourseHCP = vd_dec(pCourseHCP), HCPIndex = vd_dec(pHCPIndex), Birdies = vd_int(pBirdies),
      Strokes = vd_int(pStrokes), Points = vd_int(pPoints)
    WHERE Id = vId;
    SELECT TournamentId, GolferId INTO vTourn, vGolfer FROM tournament_rounds WHERE Id = vId;
  ELSEIF EXISTS (SELECT 1 FROM tournaments WHERE Id = vTourn) AND EXISTS (SELECT 1 FROM golfers WHERE Id = vGolfer) THEN
    INSERT INTO tournament_rounds (TournamentId, GolferId, CourseName, GameDate, CourseHCP, HCPIndex, Birdies, Strokes, Points, CapturedBy)
    VALUES (vTourn, vGolfer, TRIM(IFNULL(pCourseName, '')), vd_date(pGameDate), vd_dec(pCourseHCP), vd_dec(pHCPIndex),
      vd_int(pBirdies), vd_int(pStrokes), vd_int(pPoints), NULLIF(vd_int(pUserId), 0));
    SET vId = LAST_INSERT_ID();
  ELSE
    SET vId = 0;
  END IF;
  IF vId > 0 THEN
    INSERT INTO tournament_golfers (TournamentId, GolferId) VALUES (vTourn, vGolfer) ON DUPLICATE KEY UPDATE TournamentId = TournamentId;
  END IF;
  SELECT vId AS Id;
END$$

CREATE OR REPLACE PROCEDURE Sp_Select_TournamentLeaderboard(IN pTournamentId VARCHAR(1000))
  SELECT TRIM(CONCAT(g.FirstName, ' ', g.LastName)) AS FullName, COUNT(*) AS Played, CAST(SUM(r.Points) AS SIGNED) AS Points,
    CAST(SUM(r.Strokes) AS SIGNED) AS Strokes, CAST(SUM(r.Birdies) AS SIGNED) AS Birdies, g.Id
  FROM tournament_rounds r JOIN golfers g ON g.Id = r.GolferId
  WHERE r.TournamentId = vd_int(pTournamentId) GROUP BY g.Id, g.FirstName, g.LastName
  ORDER BY Points DESC, Strokes ASC, Birdies DESC, FullName$$

DELIMITER ;
