-- Stand-in for the back end's procedures, which belong to another system: the screens that the
-- terminal shows, computed from the action, the result and the values that it sends.
SET NAMES UTF8;
SET SQL DIALECT 3;
CREATE DATABASE 'localhost:/var/lib/firebird/3.0/data/torveria.fdb' DEFAULT CHARACTER SET WIN1251;

CREATE OR ALTER USER R_GUEST PASSWORD 'R_GUEST';
CREATE OR ALTER USER OPERATOR PASSWORD 'operator';
CREATE ROLE M_DATATERM;
GRANT M_DATATERM TO R_GUEST;
GRANT M_DATATERM TO OPERATOR;

SET TERM ^ ;

-- The attribute aName of <values .../> as it stands in the XML, so it can go into XML again.
CREATE FUNCTION GET_VALUE (aValues BLOB SUB_TYPE TEXT, aName VARCHAR(31))
RETURNS VARCHAR(1000)
AS
  DECLARE VARIABLE s VARCHAR(8000);
  DECLARE VARIABLE p INTEGER;
BEGIN
  s = aValues;
  p = POSITION(' ' || aName || '="' IN s);
  IF (p = 0) THEN RETURN NULL;
  s = SUBSTRING(s FROM p + CHAR_LENGTH(aName) + 3);
  RETURN LEFT(s, POSITION('"' IN s) - 1);
END^

CREATE PROCEDURE M_DT_LOGIN (aActionName VARCHAR(31), aResult CHAR(1), aValues BLOB SUB_TYPE TEXT)
RETURNS (aActionType VARCHAR(31), aParams BLOB SUB_TYPE TEXT)
AS
BEGIN
  IF (aActionName = 'auth' AND aResult = '1') THEN
    aParams = '<login StoredProc="M_DT_MENU" username="' || GET_VALUE(aValues, 'username')
      || '" password="' || GET_VALUE(aValues, 'password') || '"/>';
  ELSE
    aParams = '<form name="auth" StoredProc="M_DT_LOGIN" Caption="Вход">'
      || '<TfrmEditText name="username" Caption="Пользователь" required="1"/>'
      || '<TfrmEditText name="password" Caption="Пароль" passwordChar="*"/>'
      || '</form>';
END^

CREATE PROCEDURE M_DT_MENU (aActionName VARCHAR(31), aResult CHAR(1), aValues BLOB SUB_TYPE TEXT)
RETURNS (aActionType VARCHAR(31), aParams BLOB SUB_TYPE TEXT)
AS
BEGIN
  IF (aActionName = 'menu' AND aResult = '1') THEN
    aParams = '<form name="done" StoredProc="M_DT_MENU" Caption="Принято">'
      || '<TfrmEditText name="operation" Caption="Операция" value="' || GET_VALUE(aValues, 'operation') || '"/>'
      || '<TfrmEditText name="date" Caption="Дата" value="' || GET_VALUE(aValues, 'date') || '"/>'
      || '<TfrmEditText name="quantity" Caption="Количество" value="' || GET_VALUE(aValues, 'quantity') || '"/>'
      || '</form>';
  ELSE IF (aActionName = 'menu') THEN
    aParams = '<login StoredProc="M_DT_LOGIN" username="R_GUEST" password="R_GUEST"/>';
  ELSE
    aParams = '<form name="menu" StoredProc="M_DT_MENU" Caption="Операции ' || CURRENT_USER || '">'
      || '<TfrmList name="operation" Caption="Операция" Height="60">'
      || '<item value="IN" title="Приемка"/><item value="OUT" title="Отгрузка"/>'
      || '<item value="INV" title="Инвентаризация"/></TfrmList>'
      || '<TfrmDateEdit name="date" Caption="Дата"/>'
      || '<TfrmEditText name="quantity" Caption="Количество" required="1" maxLength="6"/>'
      || '</form>';
END^

SET TERM ; ^

GRANT EXECUTE ON FUNCTION GET_VALUE TO PROCEDURE M_DT_LOGIN;
GRANT EXECUTE ON FUNCTION GET_VALUE TO PROCEDURE M_DT_MENU;
GRANT EXECUTE ON PROCEDURE M_DT_LOGIN TO M_DATATERM;
GRANT EXECUTE ON PROCEDURE M_DT_MENU TO M_DATATERM;
COMMIT;
