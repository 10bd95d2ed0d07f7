-- Stored procedures for stays: check-in, reservations, check-out, service lines, occupancy,
-- dashboard and report. A stay "in the house" has status 'Pagado' and started today or before.
DELIMITER $$

CREATE PROCEDURE checkin_insert(IN _userID INT, IN _clientID INT, IN _isCourtesy TINYINT, IN _isImss TINYINT,
    IN _notes TEXT, IN _roomID INT, IN _startsAt DATETIME, IN _endsAt DATETIME, IN _cost DOUBLE,
    IN _status VARCHAR(20), IN _reservationId INT, IN _vp TINYINT, IN _cantDepositos INT, IN _persons INT,
    IN _kids INT)
BEGIN
    DECLARE reservation INT DEFAULT _reservationId;
    DECLARE checkin INT;
    IF reservation = 0 THEN
        INSERT INTO reservations (user_id, client_id, is_courtesy, is_imss, notes, created_at)
        VALUES (_userID, _clientID, _isCourtesy, _isImss, _notes, NOW());
        SET reservation = LAST_INSERT_ID();
    END IF;
    INSERT INTO checkins (reservation_id, room_id, user_id, starts_at, ends_at, cost, status, vp, cant_depositos, persons, kids)
    VALUES (reservation, _roomID, _userID, _startsAt, _endsAt, _cost, _status, _vp, _cantDepositos, _persons, _kids);
    SET checkin = LAST_INSERT_ID();
    IF _cantDepositos > 0 THEN
        INSERT INTO checkin_services (checkin_id, service_id, starts_at, ends_at, quantity, cost, status)
        SELECT checkin, id, _startsAt, _endsAt, _cantDepositos,
            CASE WHEN _isCourtesy = 1 THEN cost_courtesy WHEN _isImss = 1 THEN cost_imss ELSE cost_tourist END,
            'Prestado'
        FROM services WHERE type = 'Deposito' AND is_active = 1 ORDER BY id LIMIT 1;
    END IF;
    IF _status = 'Pagado' THEN
        UPDATE rooms SET status = 'Ocupado' WHERE id = _roomID;
    END IF;
    SELECT reservation AS newReservationId;
END$$

CREATE PROCEDURE checkins_update(IN _userId INT, IN _clientID INT, IN _isCourtesy TINYINT, IN _isImss TINYINT,
    IN _notes TEXT, IN _reservationID INT, IN _roomID INT, IN _startsAT DATETIME, IN _endsAT DATETIME,
    IN _cost DOUBLE, IN _status VARCHAR(20), IN _checkinID INT)
BEGIN
    UPDATE checkins SET user_id = _userId, room_id = _roomID, starts_at = _startsAT, ends_at = _endsAT,
        cost = _cost, status = _status
    WHERE id = _checkinID;
    UPDATE reservations SET client_id = _clientID, is_courtesy = _isCourtesy, is_imss = _isImss, notes = _notes
    WHERE id = _reservationID;
    IF _status = 'Pagado' THEN
        UPDATE rooms SET status = 'Ocupado' WHERE id = _roomID;
    END IF;
END$$

CREATE PROCEDURE checkins_delete_checkin(IN _id INT)
BEGIN
    DELETE FROM checkin_services WHERE checkin_id = _id;
    DELETE FROM checkins WHERE id = _id;
END$$

CREATE PROCEDURE checkins_cancel(IN _reservationId INT)
BEGIN
    UPDATE checkins SET status = 'Cancelado' WHERE reservation_id = _reservationId;
END$$

CREATE PROCEDURE reservations_get_createdAt(IN _idReservacion INT)
BEGIN
    SELECT created_at FROM reservations WHERE id = _idReservacion;
END$$

CREATE PROCEDURE checkins_select(IN _today_only TINYINT)
BEGIN
    SELECT c.id, c.vp, c.cant_depositos, c.reservation_id, r.is_courtesy, r.is_imss, r.notes,
        c.room_id, rm.room_number, rm.floor, rm.capacity, rm.status, rm.notes AS notesRoom,
        rm.is_active AS isActiveRoom, s.name AS NombreServicio, s.cost_imss AS CostoImss,
        s.cost_tourist AS CostoTurista, s.cost_courtesy AS CostoCortesia, c.starts_at, c.ends_at, c.cost,
        c.user_id, u.name AS userName, r.client_id, cl.name, cl.matricula, c.status AS CheckinStatus,
        c.persons, c.kids
    FROM checkins c
    JOIN reservations r ON r.id = c.reservation_id
    JOIN clients cl ON cl.id = r.client_id
    JOIN rooms rm ON rm.id = c.room_id
    JOIN services s ON s.id = rm.service_id
    LEFT JOIN users u ON u.id = c.user_id
    WHERE _today_only = 0 OR (DATE(c.starts_at) = CURDATE() AND c.status <> 'Cancelado')
    ORDER BY c.id;
END$$

CREATE PROCEDURE checkins_get_all()
BEGIN
    CALL checkins_select(0);
END$$

CREATE PROCEDURE checkins_get_today()
BEGIN
    CALL checkins_select(1);
END$$

CREATE PROCEDURE checkins_get_today_checkins()
BEGIN
    SELECT r.id AS folio, r.is_courtesy, r.created_at AS createdDate, MIN(c.starts_at) AS Entrada,
        MAX(c.ends_at) AS Salida, r.client_id AS clientId, cl.name AS Nombre, cl.matricula,
        COUNT(*) AS ncuartos, SUM(c.cost) AS costo, MIN(c.status) AS CheckinStatus, MAX(c.vp) AS vp,
        SUM(c.cant_depositos) AS cant_depositos, SUM(c.persons) AS persons, SUM(c.kids) AS kids
    FROM checkins c
    JOIN reservations r ON r.id = c.reservation_id
    JOIN clients cl ON cl.id = r.client_id
    WHERE DATE(c.starts_at) = CURDATE() AND c.status <> 'Cancelado'
    GROUP BY r.id, r.is_courtesy, r.created_at, r.client_id, cl.name, cl.matricula
    ORDER BY r.id;
END$$

CREATE PROCEDURE checkins_get_checkins_from_now()
BEGIN
    SELECT r.id AS folio, r.is_courtesy, MIN(c.starts_at) AS Entrada, MAX(c.ends_at) AS Salida,
        r.client_id AS clientId, cl.name AS Nombre, cl.matricula, COUNT(*) AS ncuartos,
        MIN(c.status) AS CheckinStatus, MAX(c.vp) AS vp, SUM(c.cant_depositos) AS cant_depositos,
        SUM(c.persons) AS persons, SUM(c.kids) AS kids
    FROM checkins c
    JOIN reservations r ON r.id = c.reservation_id
    JOIN clients cl ON cl.id = r.client_id
    WHERE DATE(c.starts_at) >= CURDATE() AND c.status NOT IN ('Cancelado', 'Terminado')
    GROUP BY r.id, r.is_courtesy, r.client_id, cl.name, cl.matricula
    ORDER BY MIN(c.starts_at), r.id;
END$$

CREATE PROCEDURE checkins_in_house(IN _leaving_today TINYINT)
BEGIN
    SELECT c.id AS CheckInId, c.reservation_id AS ReservationId, c.starts_at AS StartsAt, c.ends_at AS EndsAt,
        r.is_courtesy AS IsCourtesy, r.is_imss AS IsImss, r.client_id AS ClientId, cl.name AS ClientName,
        cl.matricula, c.room_id AS RoomId, rm.room_number AS RoomNumber, rm.floor AS RoomFloor,
        s.name AS ServiceName, c.cost AS Cost, r.notes AS ReservationNotes, c.status AS Status,
        c.notes AS CheckInNotes, c.persons, c.kids
    FROM checkins c
    JOIN reservations r ON r.id = c.reservation_id
    JOIN clients cl ON cl.id = r.client_id
    JOIN rooms rm ON rm.id = c.room_id
    JOIN services s ON s.id = rm.service_id
    WHERE c.status = 'Pagado' AND DATE(c.starts_at) <= CURDATE()
        AND (_leaving_today = 0 OR DATE(c.ends_at) = CURDATE())
    ORDER BY rm.room_number;
END$$

CREATE PROCEDURE checkins_get_active()
BEGIN
    CALL checkins_in_house(0);
END$$

CREATE PROCEDURE checkouts_get_today()
BEGIN
    CALL checkins_in_house(1);
END$$

CREATE PROCEDURE checkout_update_status(IN _id INT, IN _status VARCHAR(20), IN _ends_at DATETIME, IN _notes TEXT)
BEGIN
    UPDATE checkins SET status = _status, ends_at = _ends_at, notes = _notes WHERE id = _id;
END$$

CREATE PROCEDURE people_count()
BEGIN
    SELECT IFNULL(SUM(persons), 0) AS persons, IFNULL(SUM(kids), 0) AS kids FROM checkins
    WHERE status = 'Pagado' AND DATE(starts_at) <= CURDATE();
END$$

CREATE PROCEDURE dashboard_checkins()
BEGIN
    SELECT r.id AS ReservationId, cl.name AS ClientName, MIN(c.status) AS Status, r.is_courtesy AS IsCourtesy,
        COUNT(*) AS RoomCount
    FROM checkins c
    JOIN reservations r ON r.id = c.reservation_id
    JOIN clients cl ON cl.id = r.client_id
    WHERE DATE(c.starts_at) = CURDATE() AND c.status <> 'Cancelado'
    GROUP BY r.id, cl.name, r.is_courtesy ORDER BY r.id;
END$$

CREATE PROCEDURE dashboard_checkouts()
BEGIN
    SELECT r.id AS ReservationId, cl.name AS ClientName, MIN(c.status) AS Status, r.is_courtesy AS IsCourtesy,
        COUNT(*) AS RoomCount
    FROM checkins c
    JOIN reservations r ON r.id = c.reservation_id
    JOIN clients cl ON cl.id = r.client_id
    WHERE DATE(c.ends_at) = CURDATE()
    GROUP BY r.id, cl.name, r.is_courtesy ORDER BY r.id;
END$$

CREATE PROCEDURE checkin_services_insert(IN _idCheckIn INT, IN _idService INT, IN _startsAt DATETIME,
    IN _endsAt DATETIME, IN _quantity INT, IN _cost DOUBLE, IN _status VARCHAR(20), IN _CSnotes TEXT)
BEGIN
    INSERT INTO checkin_services (checkin_id, service_id, starts_at, ends_at, quantity, cost, status, notes)
    VALUES (_idCheckIn, _idService, _startsAt, _endsAt, _quantity, _cost, _status, _CSnotes);
END$$

CREATE PROCEDURE checkin_services_update(IN _idCheckIn INT, IN _idService INT, IN _startsAt DATETIME,
    IN _endsAt DATETIME, IN _quantity INT, IN _cost DOUBLE, IN _status VARCHAR(20), IN _CSnotes TEXT)
BEGIN
    UPDATE checkin_services SET starts_at = _startsAt, ends_at = _endsAt, quantity = _quantity, cost = _cost,
        status = _status, notes = _CSnotes
    WHERE checkin_id = _idCheckIn AND service_id = _idService;
END$$

CREATE PROCEDURE checkout_service_insert(IN _checkin_id INT, IN _service_id INT, IN _starts_at DATETIME,
    IN _ends_at DATETIME, IN _quantity INT, IN _cost DOUBLE, IN _status VARCHAR(20))
BEGIN
    CALL checkin_services_insert(_checkin_id, _service_id, _starts_at, _ends_at, _quantity, _cost, _status, NULL);
END$$

CREATE PROCEDURE checkin_services_search_by_checkin_id(IN _id INT)
BEGIN
    SELECT cs.service_id, cs.starts_at, cs.ends_at, cs.quantity, cs.cost, s.name, s.type
    FROM checkin_services cs JOIN services s ON s.id = cs.service_id
    WHERE cs.checkin_id = _id ORDER BY cs.id;
END$$

CREATE PROCEDURE checkin_services_search_by_reservation(IN _id INT)
BEGIN
    SELECT cs.service_id, cs.starts_at, cs.ends_at, cs.quantity, cs.cost, s.name
    FROM checkin_services cs
    JOIN services s ON s.id = cs.service_id
    JOIN checkins c ON c.id = cs.checkin_id
    WHERE c.reservation_id = _id ORDER BY cs.id;
END$$

CREATE PROCEDURE checkin_services_update_status(IN _id INT, IN _status VARCHAR(20))
BEGIN
    UPDATE checkin_services SET status = _status WHERE id = _id;
END$$

CREATE PROCEDURE checkin_service_get_deposit(IN _checkin_id INT)
BEGIN
    SELECT CAST(ROUND(cs.cost) AS SIGNED) AS Cost, cs.quantity
    FROM checkin_services cs JOIN services s ON s.id = cs.service_id
    WHERE cs.checkin_id = _checkin_id AND s.type = 'Deposito' ORDER BY cs.id LIMIT 1;
END$$

CREATE PROCEDURE checkin_service_get_all()
BEGIN
    SELECT id FROM checkin_services ORDER BY id;
END$$

CREATE PROCEDURE checkout_services_get_today()
BEGIN
    SELECT cs.id AS CheckInServiceId, c.reservation_id AS ReservationId, c.id AS CheckInId,
        cs.service_id AS ServiceId, cs.ends_at AS EndsAt, cl.name AS ClientName, rm.room_number AS RoomNumber,
        s.name AS ServiceName, cs.quantity AS Quantity, CAST(ROUND(cs.cost) AS SIGNED) AS Cost, cs.status AS Status
    FROM checkin_services cs
    JOIN services s ON s.id = cs.service_id
    JOIN checkins c ON c.id = cs.checkin_id
    JOIN reservations r ON r.id = c.reservation_id
    JOIN clients cl ON cl.id = r.client_id
    JOIN rooms rm ON rm.id = c.room_id
    WHERE s.type = 'Servicio' AND c.status = 'Pagado' AND DATE(c.starts_at) <= CURDATE()
        AND DATE(cs.ends_at) = CURDATE()
    ORDER BY rm.room_number, cs.id;
END$$

CREATE PROCEDURE room_get_occupancy(IN _starts_at DATETIME, IN _ends_at DATETIME)
BEGIN
    SELECT IFNULL(st.reservation_id, 0) AS reservation_id, IFNULL(st.is_courtesy, 0) AS is_courtesy,
        IFNULL(st.client_id, 0) AS client_id, IFNULL(st.client_name, '') AS client_name,
        IFNULL(st.checkin_id, 0) AS checkin_id, IFNULL(st.starts_at, DATE(_starts_at)) AS starts_at,
        IFNULL(st.ends_at, DATE(_ends_at)) AS ends_at, r.id AS room_id, r.room_number, r.floor,
        CASE WHEN st.status IS NULL THEN 'Disponible' WHEN st.status = 'Pagado' THEN 'Ocupada'
            WHEN st.status = 'Terminado' THEN 'Entregada' ELSE st.status END AS room_status,
        r.service_id, s.name AS service_name
    FROM rooms r
    JOIN services s ON s.id = r.service_id
    LEFT JOIN (
        SELECT c.room_id, c.reservation_id, rs.is_courtesy, rs.client_id, cl.name AS client_name,
            c.id AS checkin_id, c.starts_at, c.ends_at, c.status,
            ROW_NUMBER() OVER (PARTITION BY c.room_id ORDER BY c.starts_at DESC, c.id DESC) AS n
        FROM checkins c
        JOIN reservations rs ON rs.id = c.reservation_id
        JOIN clients cl ON cl.id = rs.client_id
        WHERE c.status <> 'Cancelado' AND DATE(c.starts_at) <= DATE(_ends_at)
            AND DATE(c.ends_at) > DATE(_starts_at)
    ) st ON st.room_id = r.id AND st.n = 1
    WHERE r.is_active = 1
    ORDER BY r.room_number;
END$$

CREATE PROCEDURE room_get_vacancy_between(IN _starts_at DATETIME, IN _ends_at DATETIME)
BEGIN
    DECLARE first_day DATE DEFAULT DATE(IFNULL(_starts_at, NOW()));
    DECLARE last_day DATE DEFAULT DATE(IFNULL(_ends_at, first_day));
    SELECT r.id AS room_id, r.service_id, s.name AS service_name, s.cost_imss, s.cost_tourist,
        r.room_number, r.floor
    FROM rooms r JOIN services s ON s.id = r.service_id
    WHERE r.is_active = 1 AND NOT EXISTS (
        SELECT 1 FROM checkins c
        WHERE c.room_id = r.id AND c.status NOT IN ('Cancelado', 'Terminado')
            AND DATE(c.starts_at) < GREATEST(last_day, first_day + INTERVAL 1 DAY)
            AND DATE(c.ends_at) > first_day)
    ORDER BY r.room_number;
END$$

CREATE PROCEDURE checkin_update_room(IN _checkin_id INT, IN _room_number VARCHAR(10))
BEGIN
    DECLARE old_room INT;
    DECLARE new_room INT;
    DECLARE in_house TINYINT;
    SELECT room_id, status = 'Pagado' AND DATE(starts_at) <= CURDATE() INTO old_room, in_house
    FROM checkins WHERE id = _checkin_id;
    SELECT id INTO new_room FROM rooms WHERE room_number = _room_number ORDER BY is_active DESC, id LIMIT 1;
    UPDATE checkins SET room_id = new_room WHERE id = _checkin_id;
    IF in_house THEN
        UPDATE rooms SET status = 'Disponible' WHERE id = old_room;
        UPDATE rooms SET status = 'Ocupado' WHERE id = new_room;
    END IF;
END$$

CREATE PROCEDURE report_by_date(IN _start DATETIME, IN _end DATETIME, IN _status VARCHAR(20))
BEGIN
    SELECT cl.matricula, cl.name, r.is_imss, r.is_courtesy, rm.room_number, rm.floor, c.starts_at,
        c.ends_at, c.cost, c.status, c.notes
    FROM checkins c
    JOIN reservations r ON r.id = c.reservation_id
    JOIN clients cl ON cl.id = r.client_id
    JOIN rooms rm ON rm.id = c.room_id
    WHERE DATE(c.starts_at) BETWEEN DATE(_start) AND DATE(_end) AND c.status LIKE _status
    ORDER BY c.starts_at, c.id;
END$$

DELIMITER ;
