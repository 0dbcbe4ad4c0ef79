-- The first admin user of the example: user admin, password admin123.
INSERT INTO user (iduser, name, lname, password, status, type, mail, registerDate)
  VALUES ('admin', 'Ana', 'Admin', PASSWORD('admin123'), 1, 7, 'admin@example.com', NOW());
-- One order and one notification, so that the example has something to show.
INSERT INTO `order` (creationDate, periodDate, statuss, moduleValue, moduleValue2) VALUES (NOW(), '2026-11-01', 0, 10, 15);
INSERT INTO notification (notifdate, viewed, type, message, other, user_iduser)
  VALUES (NOW(), 0, 1, 'Bienvenida a Privotor', '', 'admin');
