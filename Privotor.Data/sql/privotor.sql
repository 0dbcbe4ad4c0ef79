-- Esquema de la base de Privotor (MariaDB), derivado de las entidades de Privotor.Entities y
-- de las consultas de los servicios.

CREATE TABLE `user` (
  iduser VARCHAR(255) NOT NULL PRIMARY KEY,
  name VARCHAR(45),
  lname VARCHAR(45),
  `password` VARCHAR(255),
  `status` SMALLINT NOT NULL DEFAULT 0,
  `type` SMALLINT NOT NULL DEFAULT 0,
  registerDate DATETIME,
  mail VARCHAR(255),
  skype VARCHAR(45),
  phone1 VARCHAR(45),
  phone2 VARCHAR(45),
  connected TINYINT(1) NOT NULL DEFAULT 0,
  connectionSignal DATETIME,
  motivoEliminado VARCHAR(255)
);

CREATE TABLE admin (user_iduser VARCHAR(255) NOT NULL PRIMARY KEY);
CREATE TABLE supervisor (user_iduser VARCHAR(255) NOT NULL PRIMARY KEY);

CREATE TABLE bank (
  idbank INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(45),
  enabled TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE worker (
  user_iduser VARCHAR(255) NOT NULL PRIMARY KEY,
  cuit VARCHAR(20),
  accountOwner VARCHAR(45),
  accountNum VARCHAR(20),
  accountType VARCHAR(45),
  cbu VARCHAR(24),
  picture VARCHAR(255),
  curriculum VARCHAR(255),
  description TEXT,
  sucursal VARCHAR(45),
  localidad VARCHAR(45),
  bank_idbank INT
);

CREATE TABLE contador (
  user_iduser VARCHAR(255) NOT NULL PRIMARY KEY,
  cuit VARCHAR(20),
  money FLOAT NOT NULL DEFAULT 0,
  folder VARCHAR(255),
  confirmed TINYINT(1) NOT NULL DEFAULT 0,
  nacimiento DATETIME
);

CREATE TABLE client (
  idclient INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(45),
  contador VARCHAR(255),
  folder VARCHAR(255)
);

CREATE TABLE user_history (
  idhistory BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  m_type SMALLINT,
  m_date DATETIME,
  message VARCHAR(255),
  data TEXT,
  iduser VARCHAR(255)
);

CREATE TABLE user_feedback (
  idfeedback BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  m_date DATETIME,
  message TEXT,
  user_iduser VARCHAR(255)
);

CREATE TABLE options (
  idoption VARCHAR(100) NOT NULL PRIMARY KEY,
  valor VARCHAR(255),
  description VARCHAR(255)
);

CREATE TABLE extra (
  idextra VARCHAR(100) NOT NULL,
  value VARCHAR(255),
  user_iduser VARCHAR(255) NOT NULL,
  PRIMARY KEY (idextra, user_iduser)
);

CREATE TABLE job (
  idjob INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(255),
  cuantificable TINYINT(1) NOT NULL DEFAULT 0,
  amount FLOAT NOT NULL DEFAULT 0,
  fixamount FLOAT NOT NULL DEFAULT 0,
  codigo VARCHAR(45),
  enabled TINYINT(1) NOT NULL DEFAULT 1
);

CREATE TABLE orderTemplate (
  idorderTemplate INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  templateName VARCHAR(255),
  description VARCHAR(255),
  enabled TINYINT(1) NOT NULL DEFAULT 1,
  contribid INT NULL
);

-- Los items de un modelo se borran con el modelo.
CREATE TABLE job_has_orderTemplate (
  idjob INT NOT NULL,
  idtemplate INT NOT NULL,
  quantity INT NOT NULL DEFAULT 0,
  PRIMARY KEY (idjob, idtemplate),
  FOREIGN KEY (idtemplate) REFERENCES orderTemplate (idorderTemplate) ON DELETE CASCADE
);

CREATE TABLE notification (
  idnotification INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  notifdate DATETIME,
  viewed SMALLINT NOT NULL DEFAULT 0,
  type SMALLINT NOT NULL DEFAULT 0,
  message TEXT,
  other VARCHAR(255),
  user_iduser VARCHAR(255)
);

CREATE TABLE message (
  idmessage INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  text TEXT,
  send_date DATETIME,
  state SMALLINT NOT NULL DEFAULT 0,
  sender VARCHAR(255),
  receiver VARCHAR(255)
);

CREATE TABLE `order` (
  idorder INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  creationDate DATETIME,
  openDate DATETIME,
  closeDate DATETIME,
  acceptedDate DATETIME,
  estimatedDate DATETIME,
  clientAcceptedDate DATETIME,
  statuss SMALLINT NOT NULL DEFAULT 0,
  moduleValue FLOAT NOT NULL DEFAULT 0,
  periodDate DATETIME,
  notes TEXT,
  colabNotes TEXT,
  client_idclient INT,
  supervisor VARCHAR(255),
  moduleValue2 FLOAT NOT NULL DEFAULT 0,
  conformedvalue FLOAT NOT NULL DEFAULT 0
);

CREATE TABLE orderItem (
  idorderItem INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  description VARCHAR(255),
  statuss SMALLINT NOT NULL DEFAULT 0,
  quantity INT NOT NULL DEFAULT 0,
  amount FLOAT NOT NULL DEFAULT 0,
  fixamount FLOAT NOT NULL DEFAULT 0,
  job_idjob INT,
  order_idorder INT,
  worker VARCHAR(255),
  assignedDate DATETIME,
  estimatedDate DATETIME,
  endDate DATETIME,
  mod_date DATETIME,
  subtotal FLOAT NOT NULL DEFAULT 0
);

CREATE TABLE rejectedorder (
  order_idorder INT NOT NULL PRIMARY KEY,
  message TEXT,
  rejectedDate DATETIME,
  user_iduser VARCHAR(255)
);

CREATE TABLE reprocess (
  idreprocess INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  reprocessDate DATETIME,
  description TEXT,
  statuss SMALLINT NOT NULL DEFAULT 0,
  respuesta TEXT,
  order_idorder INT
);

CREATE TABLE reprocess_has_orderItem (
  reprocess_idreprocess INT NOT NULL,
  orderItem_idorderItem INT NOT NULL,
  PRIMARY KEY (reprocess_idreprocess, orderItem_idorderItem)
);

CREATE TABLE supervisor_califica_worker (
  supervisor_user_iduser VARCHAR(255) NOT NULL,
  worker_user_iduser VARCHAR(255) NOT NULL,
  order_idorder INT,
  calification SMALLINT,
  note VARCHAR(255),
  PRIMARY KEY (supervisor_user_iduser, worker_user_iduser)
);

CREATE TABLE orderattach_has_worker (
  orderattach_file VARCHAR(255) NOT NULL,
  orderattach_order_idorder INT NOT NULL,
  worker_user_iduser VARCHAR(255) NOT NULL,
  downloaded TINYINT(1) NOT NULL DEFAULT 0,
  downdate DATETIME,
  PRIMARY KEY (orderattach_file, orderattach_order_idorder, worker_user_iduser)
);

CREATE TABLE creditCharge (
  idcreditCharge INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  chargeDate DATE,
  amount FLOAT NOT NULL DEFAULT 0,
  image VARCHAR(255),
  client_iduser VARCHAR(255),
  user_charger VARCHAR(255)
);

CREATE TABLE creditDischarge (
  idcreditDischarge INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  mDate DATETIME,
  type SMALLINT NOT NULL DEFAULT 0,
  amount FLOAT NOT NULL DEFAULT 0,
  description VARCHAR(255),
  tag VARCHAR(45),
  client_iduser VARCHAR(255)
);

CREATE TABLE transferTo (
  idtransfer INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  amount FLOAT NOT NULL DEFAULT 0,
  transferDate DATE,
  description VARCHAR(255),
  transferFile VARCHAR(255),
  idworker VARCHAR(255)
);

-- Las órdenes de un pago se desvinculan al borrar el pago.
CREATE TABLE transferTo_has_order (
  transferTo_idtransfer INT NOT NULL,
  order_idorder INT NOT NULL,
  amount FLOAT NOT NULL DEFAULT 0,
  PRIMARY KEY (transferTo_idtransfer, order_idorder),
  FOREIGN KEY (transferTo_idtransfer) REFERENCES transferTo (idtransfer) ON DELETE CASCADE
);

CREATE TABLE money (
  idmoney VARCHAR(10) NOT NULL,
  updated DATETIME NOT NULL,
  name VARCHAR(45),
  symbol VARCHAR(5),
  modules FLOAT NOT NULL DEFAULT 0,
  PRIMARY KEY (idmoney, updated)
);

CREATE TABLE payrequest (
  idpayrequest INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  resolved TINYINT(1) NOT NULL DEFAULT 0,
  requestdate DATETIME,
  paydate DATETIME,
  amount FLOAT NOT NULL DEFAULT 0,
  resolvenote VARCHAR(255),
  code VARCHAR(45),
  resolveddate DATETIME,
  description VARCHAR(255),
  methodcode VARCHAR(45),
  user_client VARCHAR(255),
  user_resolver VARCHAR(255) NULL,
  paymethod VARCHAR(45),
  charge INT NULL,
  money_idmoney VARCHAR(10),
  money_updated DATETIME
);

-- Valores de módulo que leen UserService.GetModInt y GetModExt.
INSERT INTO options (idoption, valor, description) VALUES
  ('pps.modvalue', '10', 'Valor del módulo interno'),
  ('pps.modvalue.ext', '15', 'Valor del módulo externo');

-- Costos de una orden: suma de los subtotales de sus items en módulos, por el valor del módulo
-- interno (moduleValue) o externo (moduleValue2).
CREATE FUNCTION getOrderCostMod(orderId INT) RETURNS FLOAT
  RETURN (SELECT IFNULL(SUM(subtotal), 0) FROM orderItem WHERE order_idorder = orderId);

CREATE FUNCTION getOrderCost(orderId INT) RETURNS FLOAT
  RETURN getOrderCostMod(orderId) * (SELECT moduleValue FROM `order` WHERE idorder = orderId);

CREATE FUNCTION getOrderCostExt(orderId INT) RETURNS FLOAT
  RETURN getOrderCostMod(orderId) * (SELECT moduleValue2 FROM `order` WHERE idorder = orderId);

-- Lo que se le paga a un colaborador por sus items de la orden.
CREATE FUNCTION getOrderCostToPay(orderId INT, workerId VARCHAR(255)) RETURNS FLOAT
  RETURN (SELECT IFNULL(SUM(subtotal), 0) FROM orderItem WHERE order_idorder = orderId AND worker = workerId)
    * (SELECT moduleValue FROM `order` WHERE idorder = orderId);

-- Una orden abierta con todos sus items finalizados (5) pasa a cerrada (1), y vuelve a abierta (0)
-- si alguno deja de estarlo.
CREATE PROCEDURE repairOrderItems(IN orderId INT)
  UPDATE `order` SET statuss = IF(
      EXISTS (SELECT 1 FROM orderItem WHERE order_idorder = orderId) AND
      NOT EXISTS (SELECT 1 FROM orderItem WHERE order_idorder = orderId AND statuss <> 5), 1, 0)
    WHERE idorder = orderId AND statuss IN (0, 1);

CREATE VIEW vieworderworkers AS
  SELECT DISTINCT order_idorder AS idorder, worker FROM orderItem WHERE worker IS NOT NULL AND worker <> '';

CREATE VIEW viewWorkerOrders AS
  SELECT worker AS id, COUNT(DISTINCT order_idorder) AS orders FROM orderItem
    WHERE worker IS NOT NULL AND worker <> '' GROUP BY worker;

-- Órdenes en curso: abiertas, cerradas o en espera.
CREATE VIEW viewActiveOrders AS
  SELECT idorder FROM `order` WHERE statuss IN (0, 1, 4);

-- Órdenes conformadas (3) o liquidadas (6) con algún colaborador sin pago que las incluya.
CREATE VIEW viewOrdersToPay AS
  SELECT DISTINCT o.idorder FROM `order` o JOIN orderItem i ON i.order_idorder = o.idorder
    WHERE o.statuss IN (3, 6) AND i.worker IS NOT NULL AND i.worker <> '' AND NOT EXISTS (
      SELECT 1 FROM transferTo_has_order th JOIN transferTo t ON t.idtransfer = th.transferTo_idtransfer
        WHERE th.order_idorder = o.idorder AND t.idworker = i.worker);

-- Lo que gana cada colaborador en cada orden conformada o liquidada, con la fecha de conformación.
CREATE VIEW viewCCItems AS
  SELECT i.order_idorder AS idorder, i.worker AS worker, SUM(i.subtotal) * o.moduleValue AS cost,
      o.clientAcceptedDate AS cdate
    FROM orderItem i JOIN `order` o ON o.idorder = i.order_idorder
    WHERE o.statuss IN (3, 6) AND i.worker IS NOT NULL AND i.worker <> ''
    GROUP BY i.order_idorder, i.worker, o.moduleValue, o.clientAcceptedDate;

-- Última cotización de cada moneda.
CREATE VIEW viewCurrentMoney AS
  SELECT idmoney AS m_idmoney, MAX(updated) AS m_updated FROM money GROUP BY idmoney;

-- El crédito del cliente (contador.money) sigue a sus cargas y descargas.
CREATE TRIGGER creditCharge_ai AFTER INSERT ON creditCharge FOR EACH ROW
  UPDATE contador SET money = money + NEW.amount WHERE user_iduser = NEW.client_iduser;

CREATE TRIGGER creditDischarge_ai AFTER INSERT ON creditDischarge FOR EACH ROW
  UPDATE contador SET money = money - NEW.amount WHERE user_iduser = NEW.client_iduser;

CREATE TRIGGER creditDischarge_ad AFTER DELETE ON creditDischarge FOR EACH ROW
  UPDATE contador SET money = money + OLD.amount WHERE user_iduser = OLD.client_iduser;

-- Asignar un colaborador a un ítem (otro worker que el anterior) fija su fecha de asignación.
CREATE TRIGGER orderItem_bu BEFORE UPDATE ON orderItem FOR EACH ROW
  SET NEW.assignedDate = IF(NEW.worker IS NOT NULL AND NEW.worker <> '' AND NOT (NEW.worker <=> OLD.worker),
      NOW(), NEW.assignedDate);

-- Conformar una orden (estado 3) descarga del crédito del cliente su valor conformado al valor
-- del módulo externo; la descarga lleva la orden en tag (ReopenArchivedPPS la borra).
CREATE TRIGGER order_au AFTER UPDATE ON `order` FOR EACH ROW
  INSERT INTO creditDischarge (mDate, type, amount, description, tag, client_iduser)
    SELECT NOW(), 0, NEW.conformedvalue * NEW.moduleValue2, CONCAT('Conformación del PPS ', NEW.idorder),
        NEW.idorder, c.contador
      FROM client c WHERE c.idclient = NEW.client_idclient AND NEW.statuss = 3 AND OLD.statuss <> 3;
