-- Stored procedures for users, login, settings, clients, attachments, services, rooms, money and
-- events. Every value comes in as a parameter.
DELIMITER $$

CREATE PROCEDURE user_login(IN _username VARCHAR(50))
BEGIN
    SELECT id, name, username, email, role, password FROM users
    WHERE username = _username AND is_active = 1;
END$$

CREATE PROCEDURE user_get_all()
BEGIN
    SELECT id, name, username, email, phone, role, is_active, updated_at FROM users ORDER BY name;
END$$

CREATE PROCEDURE user_search_by_name(IN _name VARCHAR(100))
BEGIN
    SELECT id, name, username, email, phone, role, password, is_active FROM users
    WHERE name LIKE CONCAT('%', _name, '%') OR username LIKE CONCAT('%', _name, '%')
    ORDER BY name;
END$$

CREATE PROCEDURE user_insert(IN _username VARCHAR(50), IN _name VARCHAR(100), IN _email VARCHAR(100),
    IN _phone VARCHAR(30), IN _role VARCHAR(30), IN _password VARCHAR(128), IN _is_active TINYINT)
BEGIN
    INSERT INTO users (username, name, email, phone, role, password, is_active)
    VALUES (_username, _name, _email, _phone, _role, _password, _is_active);
END$$

CREATE PROCEDURE user_update(IN _id INT, IN _username VARCHAR(50), IN _name VARCHAR(100), IN _email VARCHAR(100),
    IN _phone VARCHAR(30), IN _role VARCHAR(30), IN _is_active TINYINT)
BEGIN
    UPDATE users SET username = _username, name = _name, email = _email, phone = _phone, role = _role,
        is_active = _is_active
    WHERE id = _id;
END$$

CREATE PROCEDURE user_update_password(IN _id INT, IN _username VARCHAR(50), IN _name VARCHAR(100), IN _email VARCHAR(100),
    IN _phone VARCHAR(30), IN _role VARCHAR(30), IN _password VARCHAR(128), IN _is_active TINYINT)
BEGIN
    UPDATE users SET username = _username, name = _name, email = _email, phone = _phone, role = _role,
        password = _password, is_active = _is_active
    WHERE id = _id;
END$$

CREATE PROCEDURE user_delete(IN _id INT)
BEGIN
    DELETE FROM users WHERE id = _id;
END$$

CREATE PROCEDURE setting_get_option(IN _option VARCHAR(50))
BEGIN
    SELECT id, field_name, field_description, value, default_value, is_active, updated_at FROM settings
    WHERE field_name LIKE CONCAT(_option, '%') ORDER BY id;
END$$

CREATE PROCEDURE setting_update(IN _id INT, IN _value TEXT)
BEGIN
    UPDATE settings SET value = _value WHERE id = _id;
END$$

CREATE PROCEDURE client_get_all()
BEGIN
    SELECT c.id, c.name, c.matricula, c.enrollment, c.email, c.phone, c.address, c.city, c.postal_code,
        c.is_blacklisted, c.notes, c.updated_at,
        EXISTS (SELECT 1 FROM attachments a WHERE a.client_id = c.id) AS has_attach
    FROM clients c ORDER BY c.name;
END$$

CREATE PROCEDURE client_get_all_active()
BEGIN
    SELECT c.id, c.name, c.matricula, c.enrollment, c.email, c.phone, c.address, c.city, c.postal_code,
        c.is_blacklisted, c.notes, c.updated_at,
        EXISTS (SELECT 1 FROM attachments a WHERE a.client_id = c.id) AS has_attach
    FROM clients c WHERE c.is_active = 1 ORDER BY c.name;
END$$

CREATE PROCEDURE client_search_by_name(IN _name VARCHAR(150))
BEGIN
    SELECT id, name, matricula, enrollment, email, phone, address, city, postal_code, is_blacklisted, notes
    FROM clients
    WHERE is_active = 1 AND (name LIKE CONCAT('%', _name, '%') OR matricula LIKE CONCAT('%', _name, '%'))
    ORDER BY name;
END$$

CREATE PROCEDURE client_search_by_id(IN _id INT)
BEGIN
    SELECT id, name, matricula, enrollment, email, phone, address, city, postal_code, is_blacklisted, notes
    FROM clients WHERE id = _id;
END$$

CREATE PROCEDURE client_insert(IN _name VARCHAR(150), IN _matricula VARCHAR(30), IN _enrollment VARCHAR(80),
    IN _email VARCHAR(100), IN _phone VARCHAR(30), IN _address VARCHAR(200), IN _city VARCHAR(100),
    IN _postal_code VARCHAR(10), IN _notes TEXT, IN _is_blacklisted TINYINT)
BEGIN
    INSERT INTO clients (name, matricula, enrollment, email, phone, address, city, postal_code, notes, is_blacklisted)
    VALUES (_name, _matricula, _enrollment, _email, _phone, _address, _city, _postal_code, _notes, _is_blacklisted);
    SELECT LAST_INSERT_ID() AS id;
END$$

CREATE PROCEDURE client_update(IN _id INT, IN _name VARCHAR(150), IN _matricula VARCHAR(30), IN _enrollment VARCHAR(80),
    IN _email VARCHAR(100), IN _phone VARCHAR(30), IN _address VARCHAR(200), IN _city VARCHAR(100),
    IN _postal_code VARCHAR(10), IN _notes TEXT, IN _is_blacklisted TINYINT)
BEGIN
    UPDATE clients SET name = _name, matricula = _matricula, enrollment = _enrollment, email = _email,
        phone = _phone, address = _address, city = _city, postal_code = _postal_code, notes = _notes,
        is_blacklisted = _is_blacklisted
    WHERE id = _id;
END$$

CREATE PROCEDURE client_delete(IN _id INT)
BEGIN
    UPDATE clients SET is_active = 0 WHERE id = _id;
END$$

CREATE PROCEDURE attachments_select_by_client(IN _client_id INT)
BEGIN
    SELECT id, filename, client_id, type FROM attachments WHERE client_id = _client_id ORDER BY id;
END$$

CREATE PROCEDURE attachments_insert(IN _client INT, IN _type VARCHAR(20), IN `_filename` VARCHAR(200))
BEGIN
    INSERT INTO attachments (client_id, type, filename) VALUES (_client, _type, `_filename`);
    SELECT id, filename FROM attachments WHERE id = LAST_INSERT_ID();
END$$

CREATE PROCEDURE attachments_delete_by_id(IN _id INT)
BEGIN
    DELETE FROM attachments WHERE id = _id;
END$$

CREATE PROCEDURE service_get_all()
BEGIN
    SELECT id, name, type, notes, cost_imss, cost_courtesy, cost_tourist, is_active, updated_at
    FROM services ORDER BY id;
END$$

CREATE PROCEDURE service_search_by_name(IN _name VARCHAR(100))
BEGIN
    SELECT id, name, type, notes, cost_imss, cost_courtesy, cost_tourist, is_active, updated_at
    FROM services WHERE name LIKE CONCAT('%', _name, '%') ORDER BY id;
END$$

CREATE PROCEDURE service_search_by_type(IN _type VARCHAR(20))
BEGIN
    SELECT id, name, type, notes, cost_imss, cost_courtesy, cost_tourist, is_active, updated_at
    FROM services WHERE type = _type ORDER BY id;
END$$

CREATE PROCEDURE get_all_checkin_services()
BEGIN
    SELECT id, name, type, notes, cost_imss, cost_courtesy, cost_tourist, is_active, updated_at
    FROM services WHERE is_active = 1 AND type IN ('Servicio', 'Deposito') ORDER BY name;
END$$

CREATE PROCEDURE service_insert(IN _name VARCHAR(100), IN _type VARCHAR(20), IN _notes TEXT,
    IN _cost_imss DOUBLE, IN _cost_courtesy DOUBLE, IN _cost_tourist DOUBLE, IN _is_active TINYINT)
BEGIN
    INSERT INTO services (name, type, notes, cost_imss, cost_courtesy, cost_tourist, is_active)
    VALUES (_name, _type, _notes, _cost_imss, _cost_courtesy, _cost_tourist, _is_active);
END$$

CREATE PROCEDURE service_update(IN _id INT, IN _name VARCHAR(100), IN _type VARCHAR(20), IN _notes TEXT,
    IN _cost_imss DOUBLE, IN _cost_courtesy DOUBLE, IN _cost_tourist DOUBLE, IN _is_active TINYINT)
BEGIN
    UPDATE services SET name = _name, type = _type, notes = _notes, cost_imss = _cost_imss,
        cost_courtesy = _cost_courtesy, cost_tourist = _cost_tourist, is_active = _is_active
    WHERE id = _id;
END$$

CREATE PROCEDURE room_get_all()
BEGIN
    SELECT r.id, r.service_id, s.name, s.type, s.notes AS serviceNotes, s.cost_imss, s.cost_tourist,
        s.cost_courtesy, s.is_active AS activeService, r.room_number, r.floor, r.capacity, r.notes,
        r.is_active, r.status
    FROM rooms r JOIN services s ON s.id = r.service_id ORDER BY r.room_number;
END$$

CREATE PROCEDURE room_insert(IN _roomNumber VARCHAR(10), IN _floor VARCHAR(10), IN _capacity INT,
    IN _status VARCHAR(20), IN _notesRoom TEXT, IN _isActiveRoom TINYINT, IN _name VARCHAR(100))
BEGIN
    INSERT INTO rooms (service_id, room_number, floor, capacity, status, notes, is_active)
    SELECT id, _roomNumber, _floor, _capacity, IFNULL(_status, 'Disponible'), _notesRoom, _isActiveRoom
    FROM services WHERE name = _name ORDER BY type = 'Cuarto' DESC, id LIMIT 1;
END$$

CREATE PROCEDURE room_update(IN _roomNumber VARCHAR(10), IN _floor VARCHAR(10), IN _capacity INT,
    IN _status VARCHAR(20), IN _notes TEXT, IN _isActive TINYINT, IN _idRoom INT, IN _idService INT,
    IN _name VARCHAR(100))
BEGIN
    UPDATE rooms SET room_number = _roomNumber, floor = _floor, capacity = _capacity,
        status = IFNULL(_status, status), notes = _notes, is_active = _isActive,
        service_id = IFNULL((SELECT id FROM services WHERE name = _name ORDER BY type = 'Cuarto' DESC, id LIMIT 1), _idService)
    WHERE id = _idRoom;
END$$

CREATE PROCEDURE room_update_status(IN _id INT, IN _status VARCHAR(20))
BEGIN
    UPDATE rooms SET status = _status WHERE id = _id;
END$$

CREATE PROCEDURE room_get_vacancy()
BEGIN
    SELECT r.status, s.name, COUNT(*) AS cuenta
    FROM rooms r JOIN services s ON s.id = r.service_id
    WHERE r.is_active = 1 GROUP BY r.status, s.name;
END$$

CREATE PROCEDURE log_movement(IN _auth_user_id INT, IN _checkin_id INT, IN _type VARCHAR(50),
    IN _description TEXT, IN _amount DOUBLE)
BEGIN
    INSERT INTO movements (user_id, checkin_id, type, description, amount, created_at)
    VALUES (_auth_user_id, _checkin_id, _type, _description, _amount, NOW());
END$$

CREATE PROCEDURE movements_get_between_days(IN _start DATE, IN _end DATE)
BEGIN
    SELECT m.id, DATE(m.created_at) AS date, TIME(m.created_at) AS time, m.type, m.description,
        u.username, CAST(ROUND(m.amount) AS SIGNED) AS amount
    FROM movements m LEFT JOIN users u ON u.id = m.user_id
    WHERE DATE(m.created_at) BETWEEN _start AND _end
    ORDER BY m.created_at, m.id;
END$$

CREATE PROCEDURE movements_get_from_day(IN _date DATE)
BEGIN
    CALL movements_get_between_days(_date, _date);
END$$

CREATE PROCEDURE log_event(IN _auth_user_id INT, IN _client_id INT, IN _checkin_id INT, IN _movement_id INT,
    IN _type VARCHAR(50), IN _description TEXT, IN _is_notification TINYINT)
BEGIN
    INSERT INTO activitylogs (user_id, client_id, checkin_id, movement_id, type, description, is_notification, created_at)
    VALUES (_auth_user_id, _client_id, _checkin_id, _movement_id, _type, _description, _is_notification, NOW());
END$$

CREATE PROCEDURE log_get_between(IN _starts_at DATETIME, IN _ends_at DATETIME)
BEGIN
    SELECT l.id, l.user_id, u.username AS userName, l.client_id, c.matricula, c.name AS clientName,
        l.checkin_id, l.movement_id, l.type, l.description, l.is_notification, l.created_at
    FROM activitylogs l
    LEFT JOIN users u ON u.id = l.user_id
    LEFT JOIN clients c ON c.id = l.client_id
    WHERE DATE(l.created_at) BETWEEN DATE(_starts_at) AND DATE(_ends_at)
    ORDER BY l.created_at DESC, l.id DESC;
END$$

CREATE PROCEDURE log_get_notification_count()
BEGIN
    SELECT COUNT(*) AS notification_count FROM activitylogs WHERE is_notification = 1;
END$$

CREATE PROCEDURE log_mark_as_read(IN _id INT)
BEGIN
    UPDATE activitylogs SET is_notification = 0 WHERE id = _id;
END$$

DELIMITER ;
