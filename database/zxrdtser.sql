-- 教师机数据库 zxrdtser：MariaDB/MySQL（服务器以 lower_case_table_names=1 启动）
-- 加载：mariadb -uroot < zxrdtser.sql （startdb.sh 首次启动时自动加载）
CREATE DATABASE IF NOT EXISTS zxrdtser DEFAULT CHARACTER SET utf8mb4;
USE zxrdtser;

-- 系统参数
CREATE TABLE IF NOT EXISTS parainfo (
  paraName  VARCHAR(50) NOT NULL PRIMARY KEY,
  paraValue TEXT,
  paraText  TEXT
);

-- 考生
CREATE TABLE IF NOT EXISTS sysuser (
  userNo          VARCHAR(50) NOT NULL PRIMARY KEY,
  userPwd         VARCHAR(50) DEFAULT '',
  userName        VARCHAR(50) DEFAULT '',
  userClass       VARCHAR(50) DEFAULT '',
  userSex         VARCHAR(10) DEFAULT '',
  userAge         INT DEFAULT 0,
  userStats       INT DEFAULT 0,
  userCreditID    VARCHAR(50) DEFAULT '',
  userCardNo      VARCHAR(50) DEFAULT '',
  userPhoneNumber VARCHAR(50) DEFAULT '',
  userMemo        VARCHAR(255) DEFAULT ''
);

-- 考生机
CREATE TABLE IF NOT EXISTS syspc (
  pcId      INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  pcName    VARCHAR(50) DEFAULT '',
  pcNo      VARCHAR(100) DEFAULT '',
  pcIP      VARCHAR(50) DEFAULT '',
  pcMac     VARCHAR(50) DEFAULT '',
  pcCode    VARCHAR(50) DEFAULT '',
  pcState   INT DEFAULT 0,
  pcLogTime VARCHAR(30) DEFAULT '',
  pcLast    VARCHAR(30) DEFAULT '',
  pcTest    VARCHAR(50) DEFAULT '',
  pcJqm     VARCHAR(100) DEFAULT '',
  pcStrZcm  VARCHAR(255) DEFAULT '',
  pcNumZcm  VARCHAR(255) DEFAULT '',
  pcIsReg   INT DEFAULT 0,
  pcMemo    VARCHAR(255) DEFAULT '',
  KEY (pcNo)
);

-- 考试记录；historykaoshi 列与顺序相同（INSERT INTO historykaoshi SELECT * FROM kaoshi）
CREATE TABLE IF NOT EXISTS kaoshi (
  pid       INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  userNo    VARCHAR(50) DEFAULT '',
  userName  VARCHAR(50) DEFAULT '',
  userClass VARCHAR(50) DEFAULT '',
  pcName    VARCHAR(50) DEFAULT '',
  pcIP      VARCHAR(50) DEFAULT '',
  starttime VARCHAR(30) DEFAULT '',
  overtime  VARCHAR(30) DEFAULT '',
  state     VARCHAR(50) DEFAULT '',
  ques      VARCHAR(255) DEFAULT '',
  score     VARCHAR(50) DEFAULT '',
  memo      VARCHAR(255) DEFAULT '',
  scorelist TEXT,
  userMemo  VARCHAR(255) DEFAULT '',
  KEY (memo)
);
CREATE TABLE IF NOT EXISTS historykaoshi (
  pid       INT NOT NULL DEFAULT 0,
  userNo    VARCHAR(50) DEFAULT '',
  userName  VARCHAR(50) DEFAULT '',
  userClass VARCHAR(50) DEFAULT '',
  pcName    VARCHAR(50) DEFAULT '',
  pcIP      VARCHAR(50) DEFAULT '',
  starttime VARCHAR(30) DEFAULT '',
  overtime  VARCHAR(30) DEFAULT '',
  state     VARCHAR(50) DEFAULT '',
  ques      VARCHAR(255) DEFAULT '',
  score     VARCHAR(50) DEFAULT '',
  memo      VARCHAR(255) DEFAULT '',
  scorelist TEXT,
  userMemo  VARCHAR(255) DEFAULT '',
  KEY (pid)
);

-- 教师试卷：eFixed 0 普通，1 固定，2 当前考试
CREATE TABLE IF NOT EXISTS examination (
  eId        INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  eNo        INT NOT NULL DEFAULT 0,
  eName      VARCHAR(100) DEFAULT '',
  eNum       INT DEFAULT 0,
  eQNoList   TEXT,
  eClassList TEXT,
  eValueList TEXT,
  eTime      INT DEFAULT 0,
  eTypeList  TEXT,
  eTypeNum   TEXT,
  eFixed     INT NOT NULL DEFAULT 0,
  eInitTime  TIMESTAMP NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (eNo)
);

-- 文件表：sysfile（system、sysdll），datafile_<类别>；datafile_0 是模板，
-- 教师机复制它的 .frm/.MYD/.MYI 文件得到新类别的表，所以用 MyISAM
CREATE TABLE IF NOT EXISTS datafile_0 (
  fileName VARCHAR(100) NOT NULL PRIMARY KEY,
  fileBin  LONGBLOB,
  md5      VARCHAR(40) DEFAULT '',
  fileBk   VARCHAR(10) DEFAULT ''
) ENGINE=MyISAM;
CREATE TABLE IF NOT EXISTS sysfile LIKE datafile_0;

-- 存储过程
DROP PROCEDURE IF EXISTS getConStat;
DROP PROCEDURE IF EXISTS getValueByPara;
DROP PROCEDURE IF EXISTS getKaoshiList;
DROP PROCEDURE IF EXISTS saveKaoshi;
DROP PROCEDURE IF EXISTS getSysPCList;
DROP PROCEDURE IF EXISTS saveSysPc;
DROP PROCEDURE IF EXISTS getTop5Pc;
DROP PROCEDURE IF EXISTS getLastExam;
DROP PROCEDURE IF EXISTS getFileMd5;
DROP PROCEDURE IF EXISTS getFileListMd5;
DROP PROCEDURE IF EXISTS getFileContent;

DELIMITER //
CREATE PROCEDURE getConStat(OUT my_con VARCHAR(20))
BEGIN
  SET my_con = 'success';
  SELECT my_con;
END//

CREATE PROCEDURE getValueByPara(OUT my_Value TEXT, IN para_Name VARCHAR(50))
BEGIN
  SET my_Value = (SELECT paraValue FROM parainfo WHERE paraName = para_Name LIMIT 1);
  SELECT my_Value;
END//

CREATE PROCEDURE getKaoshiList()
BEGIN
  SELECT * FROM kaoshi ORDER BY pid;
END//

-- 同一 memo 的记录已有则更新状态、成绩和交卷时间，否则新增
CREATE PROCEDURE saveKaoshi(IN k_userNo VARCHAR(50), IN k_userName VARCHAR(50), IN k_userClass VARCHAR(50),
  IN k_pcName VARCHAR(50), IN k_pcIP VARCHAR(50), IN k_starttime VARCHAR(30), IN k_state VARCHAR(50),
  IN k_ques VARCHAR(255), IN k_score VARCHAR(50), IN k_memo VARCHAR(255), IN k_scorelist TEXT, IN k_userMemo VARCHAR(255))
BEGIN
  DECLARE k_now VARCHAR(30) DEFAULT DATE_FORMAT(NOW(), '%Y-%m-%d %H:%i:%s');
  IF EXISTS (SELECT 1 FROM kaoshi WHERE memo = k_memo) THEN
    UPDATE kaoshi SET state = k_state, score = k_score, scorelist = k_scorelist, overtime = k_now WHERE memo = k_memo;
  ELSE
    INSERT INTO kaoshi(userNo, userName, userClass, pcName, pcIP, starttime, overtime, state, ques, score, memo, scorelist, userMemo)
    VALUES(k_userNo, k_userName, k_userClass, k_pcName, k_pcIP, k_starttime, k_now, k_state, k_ques, k_score, k_memo, k_scorelist, IFNULL(k_userMemo, ''));
  END IF;
END//

CREATE PROCEDURE getSysPCList()
BEGIN
  SELECT * FROM syspc ORDER BY pcId;
END//

-- 同一 pcNo 的机器已有则更新（pcLast 为现在），否则新增
CREATE PROCEDURE saveSysPc(IN p_Id VARCHAR(50), IN p_Name VARCHAR(50), IN p_No VARCHAR(100), IN p_IP VARCHAR(50),
  IN p_Mac VARCHAR(50), IN p_State INT, IN p_Test VARCHAR(50), IN p_Jqm VARCHAR(100), IN p_StrZcm VARCHAR(255),
  IN p_NumZcm VARCHAR(255), IN p_IsReg INT, IN p_Memo VARCHAR(255), IN p_Code VARCHAR(50))
BEGIN
  DECLARE p_now VARCHAR(30) DEFAULT DATE_FORMAT(NOW(), '%Y-%m-%d %H:%i:%s');
  IF EXISTS (SELECT 1 FROM syspc WHERE pcNo = p_No) THEN
    UPDATE syspc SET pcName = p_Name, pcIP = p_IP, pcMac = p_Mac, pcState = p_State, pcTest = p_Test, pcJqm = p_Jqm,
      pcStrZcm = p_StrZcm, pcNumZcm = p_NumZcm, pcIsReg = p_IsReg, pcMemo = p_Memo, pcCode = p_Code, pcLast = p_now
    WHERE pcNo = p_No;
  ELSE
    INSERT INTO syspc(pcName, pcNo, pcIP, pcMac, pcCode, pcState, pcLogTime, pcLast, pcTest, pcJqm, pcStrZcm, pcNumZcm, pcIsReg, pcMemo)
    VALUES(p_Name, p_No, p_IP, p_Mac, p_Code, p_State, p_now, p_now, p_Test, p_Jqm, p_StrZcm, p_NumZcm, p_IsReg, p_Memo);
  END IF;
END//

CREATE PROCEDURE getTop5Pc()
BEGIN
  SELECT * FROM syspc ORDER BY pcLast DESC, pcId DESC LIMIT 5;
END//

CREATE PROCEDURE getLastExam()
BEGIN
  SELECT * FROM examination WHERE eFixed = 2 ORDER BY eInitTime DESC;
END//

-- area_class 对应的表，与 DataFileService.upDataFile 相同：含 "sys" 的用 sysfile，否则 datafile_<类别>
CREATE PROCEDURE getFileMd5(IN file_Name VARCHAR(100), IN area_class VARCHAR(50))
BEGIN
  SET @fsql = CONCAT('SELECT md5 FROM `', IF(LOCATE('sys', area_class) > 0, 'sysfile', CONCAT('datafile_', area_class)), '` WHERE fileName = ?');
  PREPARE fstmt FROM @fsql;
  EXECUTE fstmt USING file_Name;
  DEALLOCATE PREPARE fstmt;
END//

CREATE PROCEDURE getFileListMd5(IN area_class VARCHAR(50))
BEGIN
  SET @fsql = CONCAT('SELECT fileName, md5, fileBk FROM `', IF(LOCATE('sys', area_class) > 0, 'sysfile', CONCAT('datafile_', area_class)), '`');
  PREPARE fstmt FROM @fsql;
  EXECUTE fstmt;
  DEALLOCATE PREPARE fstmt;
END//

CREATE PROCEDURE getFileContent(IN file_Name VARCHAR(100), IN area_class VARCHAR(50))
BEGIN
  SET @fsql = CONCAT('SELECT fileBin FROM `', IF(LOCATE('sys', area_class) > 0, 'sysfile', CONCAT('datafile_', area_class)), '` WHERE fileName = ?');
  PREPARE fstmt FROM @fsql;
  EXECUTE fstmt USING file_Name;
  DEALLOCATE PREPARE fstmt;
END//
DELIMITER ;

-- 程序连接用的账号（InitializationManager.GetConnStr、DalneTo）
CREATE USER IF NOT EXISTS 'zxrdt'@'localhost' IDENTIFIED BY 'zxrdt5166';
CREATE USER IF NOT EXISTS 'zxrdt'@'%' IDENTIFIED BY 'zxrdt5166';
GRANT ALL PRIVILEGES ON zxrdtser.* TO 'zxrdt'@'localhost';
GRANT ALL PRIVILEGES ON zxrdtser.* TO 'zxrdt'@'%';
FLUSH PRIVILEGES;
